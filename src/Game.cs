/*
 * Central state machine: the status setter runs the side effects of each transition, such as
 * menus, saves, analytics, revive and ads, while other components poll status every frame. Start
 * sets up analytics and SDKs and enters Menu; Update, in standard mode, moves to WillDiamonds once
 * every other player is dead. Reset rebuilds the arena, player and background, and the unlock
 * helpers compare the diamond count saved at the last reset with the stored total.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using SytaVex.GameUtils;

namespace SytaVex
{
    public class Game : MonoBehaviour
    {
        public enum Status
        {
            None,
            Menu,
            MenuCustom,
            MenuChallenges,
            WillChallenge,
            WillPlaying,
            Playing,
            WillDiamonds,
            Diamonds,
            Winning,
            Revive,
            Losing
        }

        public enum Mode
        {
            Standard,
            Challenge
        }

        /// <summary>
        /// Starting at None makes the first Menu assignment a real change that refreshes the scene.
        /// </summary>
        private Status _status = Status.None;
        public GameObject sceneGame;
        public GameObject scenePark;
        public Park park;
        public ResourcesManager resourcesManager;
        public Cam cam;
        public Player player;
        public Center center;
        public Menu menu;
        public MenuGame menuGame;
        public MenuChallenge menuChallenge;
        public MenuCustom menuCustom;
        public MenuChallenges menuChallenges;
        public MenuWin menuWin;
        public MenuRevive menuRevive;
        public Background background;
        public Diamonds diamonds;
        public GameObject water;
        public Canvas canvasBack;
        public BackGroundEffect backGroundEffect;
        public AdsManager adsManager;
        public InAppManager inAppManager;
        public Ads ads;
        public RequestManager requestManager;
        /// <summary>
        /// Set after a win or loss so the next menu transition may show an interstitial first.
        /// </summary>
        private bool _showAds = false;

        public Mode mode {
            get;
            set;
        }

        public Status status
        {
            get { return _status; }
            set
            {
                // Assigning the current status does nothing, so each transition's side effects run
                // once.
                if (_status != value)
                {
                    if (value == Status.Menu)
                    {
                        // Read from the old status: the player and background flags passed to
                        // Reset are true only after start-up or a finished game, so moves between
                        // menus keep them.
                        var refresh = _status == Status.None || _status == Status.Winning || _status == Status.Losing;

                        if(_showAds)
                        {
                            _showAds = false;
                            if(adsManager.IsInterstitial())
                            {
                                adsManager.ShowInterstitial(()=> {
                                    // _status is written inside the callback because the early
                                    // return below skips the assignment at the end, and after
                                    // StatusMenu, which reads the previous value.
                                    StatusMenu(refresh);
                                    _status = Status.Menu;
                                });
                                return;
                            }
                            else
                            {
                                StatusMenu(refresh);
                            }
                        }
                        else
                        {
                            StatusMenu(refresh);
                        }

                    }
                    else if (value == Status.MenuCustom)
                    {
                        HideAllMenus();

                        menuCustom.Display();
                    }
                    else if (value == Status.MenuChallenges)
                    {
                        if (_showAds)
                        {
                            _showAds = false;
                            // Status is written only in the callback, so MenuChallenges takes
                            // effect once the ad closes.
                            adsManager.ShowInterstitial(()=> { 
                                _status = Status.MenuChallenges;
                                StatusChallenges();
                            });
                            return;
                        }
                        else
                        {
                            StatusChallenges();
                        }
                    }
                    else if (value == Status.WillChallenge)
                    {
                        Reset(false, false);

                        HideAllMenus();

                        menuChallenge.Display();
                    }
                    else if (value == Status.WillPlaying)
                    {
                        HideAllMenus();
                        menuGame.Display();
                        if(mode == Mode.Challenge)
                        {
                            menuChallenge.Display();
                        }

                        // Starts the countdown; Center sets Playing when it ends.
                        center.WillPlay();
                    }
                    else if (value == Status.Playing)
                    {
                        // Only the analytics start event fires here; Center triggers this
                        // transition.
                        GANewProgressionEvent(GAProgressionStatus.Start);
                    }
                    else if (value == Status.Winning)
                    {
                        GANewProgressionEvent(GAProgressionStatus.Complete);

                        _showAds = true;

                        HideAllMenus();
                        menuWin.Display();
                        // DisplayMenu routes to Menu or MenuChallenges by mode three seconds
                        // later.
                        Invoke("DisplayMenu", 3);

                        if (mode == Mode.Standard)
                        {
                            // Saved after the analytics event, so the event carries the level just
                            // won.
                            DataManager.NextLevel();
                        }
                        else if (mode == Mode.Challenge)
                        {
                            DataManager.SetNumChallenge(menuChallenge.numChallenge);
                        }

                        center.EndGame();
                    }
                    else if (value == Status.Losing)
                    {
                        GANewProgressionEvent(GAProgressionStatus.Fail);

                        _showAds = true;

                        // DisplayMenu runs a nested status change; returning keeps the trailing
                        // write from replacing its result with Losing.
                        if (DataManager.GetConfig().IsConfigRevive())
                        {
                            DisplayMenu();
                            return;
                        }
                        else
                        {
                            SetRank();

                            HideAllMenus();
                            menuWin.Display();
                            Invoke("DisplayMenu", 2);
                        }
                    }
                    else if (value == Status.Revive)
                    {
                        SetRank();

                        // SetRank records the placement before the revive menu opens one second
                        // later.
                        menuRevive.Invoke("Display", 1f);
                    }
                    else if (value == Status.WillDiamonds)
                    {
                        // Snapshots the total before the diamond phase so the next menu can find
                        // newly affordable characters.
                        nbDiamonds = DataManager.GetDiamonds();
                    }

                    _status = value;
                }
            }
        }
        public int nbPopUp {
            get;
            set;
        }
        public int playerRanking { get; private set; }
        public int nbDiamonds {
            get;
            set;
        }

        private void GANewProgressionEvent(GAProgressionStatus status)
        {
            // Titles are level-N, or challenge-N in challenge mode.
            var title = "level-" + DataManager.GetLevel();

            if(mode == Mode.Challenge)
            {
                title = "challenge-" + DataManager.GetNumChallenge();
            }

            GameAnalytics.NewProgressionEvent(status, title);
        }

        private void StatusMenu(bool refresh)
        {
            mode = Mode.Standard;

            HideAllMenus();

            menu.Display();

            if(DataManager.GetAdsShow())
            {
                ads.Show();
            }

            // Runs before Reset, which overwrites nbDiamonds with the current total.
            CheckUnlockItem();

            Reset(refresh, refresh);

            // _status still holds the previous status here, so the rating box only follows a win.
            if(_status == Status.Winning)
            {
                PaperPlaneTools.RateBox.Instance.Show();
            }
        }

        private void StatusChallenges()
        {
            HideAllMenus();

            menuChallenges.Display();
        }

        private void Awake()
        {
            // A null reply skips SetConfig.
            requestManager.Request("https://games-api.example/v1/games/config/" + ads.config.gameKey, (string json) => {
                if(json != null)
                    DataManager.SetConfig(json);
      });
        }

        private void HideAllMenus()
        {
            menu.Hide();
            menuGame.Hide();
            menuChallenge.Hide();
            menuCustom.Hide(false);
            menuChallenges.Hide();
            menuWin.Hide();
            menuRevive.Hide();

            ads.Hide();
        }

        void InitAF()
        {
            string appsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
            AppsFlyer.setAppsFlyerKey(appsFlyerKey);
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init(appsFlyerKey, "AppsFlyerTrackerCallbacks");
        }

        void Start()
        {
            nbDiamonds = DataManager.GetDiamonds();

            scenePark.SetActive(false);

            GameAnalytics.Initialize();

            // Activates the Facebook SDK at once if it is initialized, otherwise after FB.Init
            // completes.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
            InitAF();
            
            // Entering Menu from None triggers the first full Reset.
            status = Status.Menu;
        }

        /// <summary>
        /// Called through Invoke by name, so its name must stay as written.
        /// </summary>
        private void DisplayMenu()
        {
            if (mode == Mode.Standard)
            {
                status = Status.Menu;
            }
            else if(mode == Mode.Challenge)
            {
                status = Status.MenuChallenges;
            }
        }
       
        /// <summary>
        /// True when every other player is dead, recording rank 1 as a side effect; with no other
        /// players it is true at once.
        /// </summary>
        private bool IsWinningMulti()
        {
            var players = GetPlayer();
            foreach (Player player in players)
            {
                if(player.isThePlayer == false)
                {
                    if(player.status != Player.Status.Dead)
                    {
                        return false;
                    }
                }
            }

            SetRank();

            return true;
        }

        void Update()
        {
            if (status == Status.Playing || status == Status.Revive)
            {
                if (mode == Mode.Standard && IsWinningMulti())
                {
                    status = Status.WillDiamonds;
                }
            }
        }

        public void Reset(bool player, bool background)
        {
            // Resets per-game counters and snapshots the diamond total used by
            // GetNumCharactersNewUnlockable.
            nbDiamonds = DataManager.GetDiamonds();
            nbPopUp = 0;
            playerRanking = 0;
            center.Reset();
            this.player.isThePlayer = true;
            this.player.transform.eulerAngles = Vector3.up * 180;
            this.player.Reset(player);
            this.background.Reset(background);
            menuChallenge.Reset();
        }

        private int[] GetNumCharactersNewUnlockable()
        {
            int diamonds = DataManager.GetDiamonds();

            List<int> numList = new List<int>();
            // Lists locked characters priced above nbDiamonds and at most the current total; e.g.
            // 40 saved and 60 now lists a price of 50 but not 30.
            if (nbDiamonds != diamonds)
            {
                for (int i = 0; i < Characters.infos.Length; i++)
                {
                    if (!DataManager.IsUnlockNumCharacter(i) && nbDiamonds < Characters.infos[i].diamonds && diamonds >= Characters.infos[i].diamonds)
                        numList.Add(i);
                }
            }

            return numList.ToArray();
        }

        public int[] GetNumCharactersUnlockable()
        {
            int diamonds = DataManager.GetDiamonds();

            List<int> numList = new List<int>();
            for (int i = 0; i < Characters.infos.Length; i++)
            {
                // Unlike the method above, any locked character within the current total counts.
                if (!DataManager.IsUnlockNumCharacter(i) && diamonds >= Characters.infos[i].diamonds)
                    numList.Add(i);
            }

            return numList.ToArray();
        }

        private void CheckUnlockItem()
        {
            int[] numList = GetNumCharactersNewUnlockable();

            if(numList.Length > 0)
            {
                var pop = Instantiate(resourcesManager.popUpCharacters).GetComponent<PopupCharacters>();
                pop.game = this;
                pop.AddCharacters(numList);
            }
        }

        public void SetRank()
        {
            var players = GetPlayer();

            // Rank is 1 plus each other living player; e.g. two AI still alive gives 3.
            var count = 1;

            foreach (Player player in players)
            {
                if (player.isThePlayer == false)
                {
                    if (player.status != Player.Status.Dead)
                    {
                        count++;
                    }
                }
            }

            playerRanking = count;
        }

        public Player[] GetPlayer()
        {
            // Only active Player components under this object are returned.
            return GetComponentsInChildren<Player>(false);
        }
    }
}
