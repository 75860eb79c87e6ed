/*
 * Scene controller whose Start coroutine waits only on the inherited fade-in; its return handler
 * changes to the TopMenu scene with the Now_Now fade type, and its Awake override and Update are
 * empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor.MiniJSON;

namespace Obnedor
{
    public class NewGameManager : SceneBase
    {
        /// <summary>
        /// オーバーライド用のAwake
        /// </summary>
        protected override void OnAwake()
        {
        }

        IEnumerator Start()
        {
            yield return StartCoroutine(FadeIn());
        }

        /// <summary>
        /// フレーム更新
        /// </summary>
        void Update()
        {

        }

        public void OnClick_Return()
        {
            SceneChange("TopMenu", FadeType.Now_Now);
        }
    }
}
