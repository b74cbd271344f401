/*
 * Builds the menu's track list from the content pack and the saved progress. It also handles the
 * consent dialog, the privacy link, track selection and rewarded-video unlocks. Saves are loaded
 * once in Awake, changed in place by the reward callback, and written back after a reward and on
 * disable. Choosing a track stores its index in SessionInstance and loads the game scene, where
 * GameController reads it.
 */
using Homebrew;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TilesHop
{
    public class MenuController : MonoBehaviour, IReceive<SignalOnTrackClicked>, IReceive<SignalShowRewardedVideo>
    {
        public int MenuItemHeight = 200;
        public RectTransform TrackListView;
        public GameObject MenuItemPrefab;
        public GameObject MenuBottom;
        public GameObject MenuGO;
        public GameObject DialogGDPR;
        public TextMeshProUGUI TextTotalScore;
        public TextMeshProUGUI TextStarsCount;

        private List<GameObject> menuItems = new List<GameObject>();
        private DataSave saves;
        private GameSettings settings;

        private void Awake()
        {
            settings = Common.InstanceBox.Get<GameSettings>();
            saves = Common.DataSaver.Instance.Load<DataSave>(settings.PathSaves);
            // A save without an item list gets an empty one, so the list is not null past this
            // point.
            if (saves.Items == null)
            {
                saves.Items = new List<ItemSave>();
            }
            // GameObject.Find returns only active objects, so the dialog is shown just long enough
            // to find and wire its buttons, then hidden again.
            DialogGDPR.SetActive(true);
            var btnAccept = GameObject.Find("button_agree").GetComponent<Button>();
            // Runtime listeners are cleared before adding, so repeated wiring never stacks a
            // handler twice.
            btnAccept.onClick.RemoveAllListeners();
            btnAccept.onClick.AddListener(OnClickGDPRResultYes);
            var btnDecline = GameObject.Find("button_no").GetComponent<Button>();
            btnDecline.onClick.RemoveAllListeners();
            btnDecline.onClick.AddListener(OnClickGDPRResultNo);
            DialogGDPR.SetActive(false);
            UpdateTrackList();
        }

        private void Start()
        {
            // A rewarded video is requested on start, before any row can ask to show one.
            GoogleAds.Instance.RequestRewardBasedVideo();
        }

        private void OnEnable()
        {
            ProcessingSignals.Default.Add(this);
        }

        private void OnDisable()
        {
            ProcessingSignals.Default.Remove(this);
            // Only the tracking list is cleared here; saves are written so that progress changed
            // in the menu persists.
            menuItems.Clear();
            Common.DataSaver.Instance.Save(settings.PathSaves, saves);
        }

        private void UpdateTrackList()
        {
            var items = Common.InstanceBox.Get<ContentPack>().Tracks;
            // clean
            foreach (var item in menuItems)
            {
                // Hidden at once, as Destroy waits for the frame's end and Find below must not
                // reach the old bottom row's buttons.
                item.SetActive(false);
                Destroy(item);
            }
            menuItems.Clear();

            // score
            var stars = saves.StarsCount;
            // The same stars value shown here is also handed to every row built below.
            TextTotalScore.text = saves.TotalScore.ToString();
            TextStarsCount.text = stars.ToString();

            // build
            foreach (var trackData in items)
            {
                var go = Instantiate(MenuItemPrefab, TrackListView);
                var menuItem = go.GetComponent<MenuItemScript>();
                menuItems.Add(menuItem.gameObject);
                // Each row gets its track, that track's save entry and the stars value shown
                // above.
                menuItem.UpdateState(trackData, saves.GetSave(trackData.Index), stars);
            }
            var menuEnd = Instantiate(MenuBottom, TrackListView);
            menuItems.Add(menuEnd);
            // These buttons are looked up by name after the new bottom row exists, and are rewired
            // on every rebuild.
            var btnDialog = GameObject.Find("ButtonGDPR").GetComponent<Button>();
            btnDialog.onClick.RemoveAllListeners();
            btnDialog.onClick.AddListener(OnClickGDPRDialog);
            var btnPP = GameObject.Find("ButtonPP").GetComponent<Button>();
            btnPP.onClick.RemoveAllListeners();
            btnPP.onClick.AddListener(OnClickPP);
        }

        public void OnClickGDPRResultYes()
        {
            // Either answer goes to the ads singleton, and the menu comes back in place of the
            // dialog.
            GoogleAds.Instance.OnClickGDPRResult(true);
            MenuGO.SetActive(true);
            DialogGDPR.SetActive(false);
        }

        public void OnClickGDPRResultNo()
        {
            GoogleAds.Instance.OnClickGDPRResult(false);
            MenuGO.SetActive(true);
            DialogGDPR.SetActive(false);
        }

        public void OnClickGDPRDialog()
        {
            // Swaps the menu out for the consent dialog; the answer handlers above bring the menu
            // back.
            MenuGO.SetActive(false);
            DialogGDPR.SetActive(true);
        }

        public void OnClickPP()
        {
            // Opens the privacy policy page in the system browser.
            Application.OpenURL("https://studio.example/privacy/app.html");
        }

        public void HandleSignal(SignalOnTrackClicked arg)
        {
            // GameController.Awake picks this up because the index is non-negative.
            SessionInstance.Instance.SelectedTrack = arg.TrackIndex;
            SceneManager.LoadScene("GameScene");
        }

        public void HandleSignal(SignalShowRewardedVideo arg)
        {
            // The callback runs only when the ads side invokes it. It sets IsAdsOpened on that
            // track's save, rebuilds the list so the row reflects the change, and saves at once.
            GoogleAds.Instance.ShowRewardedBasedVideo(() =>
            {
                var item = saves.GetSave(arg.TrackIndex);
                item.IsAdsOpened = true;
                UpdateTrackList();
                Debug.Log("open track with index " + arg.TrackIndex);
                Common.DataSaver.Instance.Save(settings.PathSaves, saves);
            });
        }
    }
}
