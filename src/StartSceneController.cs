/*
 * First scene: it shows a loading screen and asks the ads singleton whether a consent dialog is
 * needed, then either shows the dialog or moves straight to the next scene. OnClickResultGDPR
 * passes the answer on and always proceeds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TilesHop
{
    public class StartSceneController : MonoBehaviour
    {
        public GameObject LoadingScreen;
        public GameObject DialogGDPR;
        public string NextSceneName = "MenuScene";
        private void Awake()
        {
            // Single-touch input is set for the whole app here, along with the target frame rate.
            Input.multiTouchEnabled = false;
            LoadingScreen.SetActive(true);
            DialogGDPR.SetActive(false);
            Application.targetFrameRate = Common.InstanceBox.Get<GameSettings>().TargetFrameRate;
        }

        private void Start()
        {
            // When the dialog is shown, the scene waits for OnClickResultGDPR. Otherwise a
            // rewarded video is requested before leaving.
            GoogleAds.Instance.CheckGDPR((bool isShowGDPRDialog) =>
            {
                DialogGDPR.SetActive(isShowGDPRDialog);
                if (isShowGDPRDialog)
                {
                    return;
                }
                GoogleAds.Instance.RequestRewardBasedVideo();
                NextScene();
            }, 5);
        }

        public void OnClickResultGDPR(bool isAccept)
        {
            GoogleAds.Instance.OnClickGDPRResult(isAccept);
            NextScene();
        }

        private void NextScene()
        {
            // The loading screen comes back and the dialog is hidden while the next scene loads.
            LoadingScreen.SetActive(true);
            DialogGDPR.SetActive(false);
            SceneManager.LoadScene(NextSceneName);
        }
    }
}
