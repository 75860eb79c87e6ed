/*
 * Scene controller whose Start coroutine fades the scene in and, once that finishes, calls
 * NetworkPopup.ShowForceServerAccess. Its return handler changes to the TopMenu scene with the
 * Now_Now fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor.MiniJSON;

namespace Obnedor
{
    public class ChapterstartManager : SceneBase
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
            // Reached only after the awaited fade-in coroutine has completed.
            NetworkPopup.ShowForceServerAccess();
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
