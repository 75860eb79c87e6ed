/*
 * Has no start or update work; ChangeScene asynchronously loads the scene named scenario_test.
 */
using UnityEngine;
using Obnedor.MiniJSON;

namespace Obnedor
{
    public class LogoSceneManager : SceneBase
    {
        void Start()
        {
        }

        void Update()
        {
        }

        public void ChangeScene()
        {
            Application.LoadLevelAsync("scenario_test");
        }
    }
}
