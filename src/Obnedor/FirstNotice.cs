/*
 * Scene controller that only runs the inherited fade-in from its Start coroutine; its next-button
 * handler moves straight to the TopMenu scene with the Now_Now fade type and no checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor.MiniJSON;

namespace Obnedor
{
    public class FirstNotice : SceneBase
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

        public void OnClick_Next()
        {
            SceneChange("TopMenu", FadeType.Now_Now);
        }
    }
}
