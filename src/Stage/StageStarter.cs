/*
 * Starts a stage game shortly after the scene begins: a coroutine waits 0.1 seconds, then asks
 * AppManager to start GameType.Stage with argument 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

namespace Stage {
    public class StageStarter : MonoBehaviour
    {
        public BaseGameController stageController;

        void Start () {
            StartCoroutine (CoStart ());
        }

        IEnumerator CoStart()
        {
            yield return new WaitForSeconds (0.1f);
            SingletonMonoBehaviour<AppManager>.Instance.GameStart(GameType.Stage, 1);
            yield return null;
        }
    }
}
