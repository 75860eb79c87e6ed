/*
 * Scene controller whose only behaviour is running the inherited fade-in from its Start coroutine;
 * it defines no button handlers, and its Awake override and Update are empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor.MiniJSON;

namespace Obnedor
{
    public class QUICKMenuManager : SceneBase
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
    }
}
