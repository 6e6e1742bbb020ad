/*
 * Drives the menu and in-game overlay UI from one persistent MonoBehaviour. Awake keeps the first
 * instance across scene loads and caches each animated object's Animation component. Start
 * subscribes to page-drag, notification and perfect-score events and starts the intro clips. Page
 * drags swap which idle loops run through InvokeRepeating and CancelInvoke by method name, so
 * renaming those methods breaks the strings. Panels open by hiding the scroll view and button
 * strip and close through an Animator bool, while mission, pause, pop-up and background effects
 * are DOTween slides and fades whose OnComplete callbacks reset or hide the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ManageUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first instance; later duplicates never replace it.
    /// </summary>
    public static ManageUI Instance;
    /// <summary>
    /// Set to the local clock once in Start; within this class OnEnable and Update compare this
    /// stored value, not the live clock, with _myTimeForGift.
    /// </summary>
    public static DateTime _myTime;
    /// <summary>
    /// Loaded in Start by getLastTimeGift; DateTime.MinValue means no gift date is stored, which
    /// makes the daily gift available.
    /// </summary>
    public static DateTime _myTimeForGift;

    /// <summary>
    /// Written by the Play callbacks in displayButtonPanel and hideButtonPanel and read by
    /// closeButtonPanelFuction as a guard.
    /// </summary>
    private bool buttonPanelPlayed;
    
    [Header("\t\t   Background")]
    [Space(5)]
    public GameObject _ground;
    public GameObject _grass1;
    public GameObject _grass2;
    public GameObject _bgObj1;
    public GameObject _bgObj2;
    /// <summary>
    /// Parallel arrays indexed by backgroundIndex; _groundImage and _grassImage need at least as
    /// many entries as _bgImage, or changeBackground indexes past their end.
    /// </summary>
    public Sprite[] _bgImage;
    public Sprite[] _groundImage;
    public Sprite[] _grassImage;

    [Header("\t\t  Animation")]
    [Space(5)]
    public GameObject _titleGame;
    public GameObject _staticTextImg;

    public GameObject _panelGamePlayed;
    public GameObject _panelBestScore;
    public GameObject _panelAverageScore;
    public GameObject _playBtn;

    public GameObject _MilevanText;
    public GameObject _gameplayedPanel;
    public GameObject _bestScorePanel;
    public GameObject _averageScorePanel;
    public GameObject _playnowText;
    public GameObject _playNowBtn;

    public GameObject _loginFbBtn;

    public GameObject _inboxButton;
    public GameObject _scrollRect;
    public GameObject _panelButtonBtn;

    [Header("\t\t  Mission Process")]
    [Space(5)]
    public GameObject _arrowLeft;
    public GameObject _arrowRight;
    public GameObject _diamondCountPanel;
    public GameObject _missionCountPanel;
    public GameObject _pauseButton;
    public GameObject _QuestMissionText;
    public GameObject _WarningMissionText;
    public GameObject _MissionCompetedText;
    public GameObject _MissionProgress;
    public GameObject _DisplayMissionProgressBtn;
    /// <summary>
    /// Index 0 is shown while the mission progress panel is hidden, index 1 while it is shown.
    /// </summary>
    public Sprite[] _progressBtnState;

    [Header("\t\t  Panel")]
    [Space(5)]
    public GameObject _shopPetandCandy;
    public GameObject _inviteFriendPanel;
    public GameObject _settingPanel;
    public GameObject _removeAdsPanel;
    public GameObject _leaderboardPanel;
    public GameObject _quitgamePanel;
    public GameObject _inboxPanel;
    public GameObject _pausePanel;
    public GameObject _treasurePanel;
    public GameObject _notificationPanel;

    [Header("\t\t  GETTING POINTS")]
    [Space(5)]
    public GameObject _getDiamondPanel;
    public GameObject _getMissionPointPanel;
    public GameObject _getScorePerfectPanel;
    [SerializeField]
    private GameObject _perfectFlash;


    //animation
    private Animation _titleGameAnimation;
    private Animation _staticTextImgAnimation;
    private Animation _panelGamePlayedAnimation;
    private Animation _panelBestScoreAnimation;
    private Animation _panelAverageScoreAnimation;
    private Animation _playBtnAnimation;
    private Animation _MilevanTextAnimation;
    private Animation _gameplayedPanelAnimation;
    private Animation _bestScorepanelAnimation;
    private Animation _averageScorePanelAnimation;
    private Animation _playnowTextAnimation;
    private Animation _playNowBtnAnimation;
    private Animation _loginFbBtnAnimation;
    private Animation _panelButtonBtnAnimation;
    private Animation _shopPetandCandyAnimation;

    /// <summary>
    /// Index 0 is set when the button panel opens, index 1 when it closes.
    /// </summary>
    public Sprite[] _arrowSprite;
    /// <summary>
    /// Index 0 is applied to the login button after logout.
    /// </summary>
    public Sprite[] _loginFbState;

    public Image _arrowButtonPanel;

    /// <summary>
    /// True while the button panel is hidden; it starts hidden, and OnEnable picks its ShowAds
    /// arguments from it.
    /// </summary>
    private bool closeButtonPanel = true;

    /// <summary>
    /// Either this or haveDailyGift lights the inbox badge in Update.
    /// </summary>
    public bool haveNewGift;
    /// <summary>
    /// Recomputed in OnEnable and every frame in Update, so any outside write lasts at most one
    /// frame.
    /// </summary>
    public bool haveDailyGift;

    /// <summary>
    /// True while the mission progress panel is shown; DisplayMissionCompletedTextPanel reads it to
    /// restore the panel afterwards.
    /// </summary>
    public bool displayMissionProgress;

    /// <summary>
    /// Set by SkipMission during the two-second wait in DisplayMissionTextPanel so that the normal
    /// slide-out and InitGameObject call are skipped.
    /// </summary>
    public bool skipMission;

    /// <summary>
    /// Current position in the background arrays; it starts at 0 and wraps in changeBackground.
    /// </summary>
    private int backgroundIndex = 0;

    private void Awake()
    {
        // A duplicate instance destroys its own GameObject and stops, so Instance stays the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);

        // Each referenced object must carry an Animation component; a missing one leaves the field
        // null and the first Play on it throws.
        _titleGameAnimation = _titleGame.GetComponent<Animation>();
        _staticTextImgAnimation = _staticTextImg.GetComponent<Animation>();
        _panelGamePlayedAnimation = _panelGamePlayed.GetComponent<Animation>();
        _panelBestScoreAnimation = _panelBestScore.GetComponent<Animation>();
        _panelAverageScoreAnimation = _panelAverageScore.GetComponent<Animation>();
        _playBtnAnimation = _playBtn.GetComponent<Animation>();
        _MilevanTextAnimation = _MilevanText.GetComponent<Animation>();
        _gameplayedPanelAnimation = _gameplayedPanel.GetComponent<Animation>();
        _bestScorepanelAnimation = _bestScorePanel.GetComponent<Animation>();
        _averageScorePanelAnimation = _averageScorePanel.GetComponent<Animation>();
        _playnowTextAnimation = _playnowText.GetComponent<Animation>();
        _playNowBtnAnimation = _playNowBtn.GetComponent<Animation>();
        _loginFbBtnAnimation = _loginFbBtn.GetComponent<Animation>();
        _panelButtonBtnAnimation = _panelButtonBtn.GetComponent<Animation>();
        _shopPetandCandyAnimation = _shopPetandCandy.GetComponent<Animation>();
    }

    // Use this for initialization
    private void Start()
    {
        // The payload is the new page index boxed as an int; the handlers act on 1 and 2 for
        // forward drags and on 0 and 1 for backward drags, and ignore other values.
        this.RegisterListener(EvenID.OnDragNextPage, (sender, param) =>
        {
            rightPageAnimationPlay((int) param);
        });
        
        this.RegisterListener(EvenID.OnDragPreviousPage, (sender, param) =>
        {
            leftPageAnimationPlay((int)param);
        });

        this.RegisterListener(EvenID.OnGetNotification, (sender, param) =>
        {
            displayNotification((string)param);
        });

        this.RegisterListener(EvenID.OnUserGetPerfect, (sender, param) =>
        {
            changeBackground();
        });

        // Both intro coroutines run at once; each waits on its own clip's flag.
        StartCoroutine(displayTitle());
        StartCoroutine(displayPlayBtn());
        
        // Taken once here, so a session that stays open past the stored gift date does not flip
        // haveDailyGift until Start runs again.
        _myTime = System.DateTime.Now;

        _myTimeForGift = getLastTimeGift();
    }

    void OnEnable()
    {
        // The second ShowAds argument is true exactly when the button panel is closed, matching
        // the calls in closeButtonPanelFuction.
        if (closeButtonPanel)
        {
            GameManager.ShowAds(true, true, false);
        }
        else
        {
            GameManager.ShowAds(true, false, false);
        }

        // The gift is available when no date is stored or the start time is later than the stored
        // date; an equal time counts as not yet available.
        if (_myTimeForGift == DateTime.MinValue || _myTime.CompareTo(_myTimeForGift) > 0)
        {
            haveDailyGift = true;
        }
        else
        {
            haveDailyGift = false;
        }
    }

    void Update()
    {
        if (_myTimeForGift == DateTime.MinValue || _myTime.CompareTo(_myTimeForGift) > 0)
        {
            haveDailyGift = true;
        }
        else
        {
            haveDailyGift = false;
        }

        // The else-if condition is the exact negation of the if, so the badge is always either
        // shown with its Animator running or hidden with it stopped.
        if (haveNewGift || haveDailyGift)
        {
            _inboxButton.transform.GetChild(0).gameObject.SetActive(true);
            _inboxButton.GetComponent<Animator>().enabled = true;
        }
        else if (!haveNewGift && !haveDailyGift)
        {
            _inboxButton.transform.GetChild(0).gameObject.SetActive(false);
            _inboxButton.GetComponent<Animator>().enabled = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape opens the quit panel only while Main reports the Playing state and no spin is
            // in progress.
            if (Main.Instance.GameStatus == GameState.Playing && !Main.Instance.spinning)
            {
                OpenQuitGame();
            }
        }
    }

    #region AnimationFirstDisplay

    /// <summary>
    /// Waits for the one-shot TitleDisplay clip, signalled through the callback of the Play
    /// overload run as a coroutine, then repeats TitleIndle every 2.5 s after a 1 s delay.
    /// </summary>
    IEnumerator displayTitle()
    {
        bool played = false;
        
        StartCoroutine(_titleGameAnimation.Play("TitleDisplay", false, (what) =>
        {
            played = true;
        }));

        while (!played)
        {
            yield return null;
        }

        // played is reset to false right before this check, so the check always passes and the
        // idle loop always starts.
        played = false;
        if (!played)
        {
            InvokeRepeating("playIndleTitle", 1f, 2.5f);
        }
    }

    void playIndleTitle()
    {
        _titleGameAnimation.Play("TitleIndle");
    }

    /// <summary>
    /// Starts the login button's display clip beside the play button's but waits only on the play
    /// button's callback before both idle loops start.
    /// </summary>
    IEnumerator displayPlayBtn()
    {
        bool played = false;
        StartCoroutine(_playBtnAnimation.Play("playbtnDisplay", false, (what) =>
        {
            played = true;
        }));

        _loginFbBtnAnimation.Play("playBtnDisplay");
        while (!played)
        {
            yield return null;
        }

        played = false;
        if (!played)
        {
            InvokeRepeating("playIndlePlayBtn", 1f, 2.5f);
        }
    }

    void playIndlePlayBtn()
    {
        _playBtnAnimation.Play("playbtnIndle");
        _loginFbBtnAnimation.Play("playBtnIndle");
    }

    /// <summary>
    /// Runs when the user reaches page 2; the same wait-then-idle pattern as displayTitle, with the
    /// statistics text clips.
    /// </summary>
    IEnumerator displayStaticText()
    {
        bool played = false;
        StartCoroutine(_staticTextImgAnimation.Play("statistictextDisplay", false, (what) =>
        {
            played = true;
        }));

        while (!played)
        {
            yield return null;
        }

        played = false;
        if (!played)
        {
            InvokeRepeating("playIndleStaticText", 1f, 2.5f);
        }
    }

    void playIndleStaticText()
    {
        _staticTextImgAnimation.Play("statistictextIndle");
    }

    /// <summary>
    /// The three panel display clips play once, with no callback and no idle loop.
    /// </summary>
    void playDisPlayGamePlayedPanel()
    {
        _gameplayedPanelAnimation.Play("gameplayedPanelDisplay");
    }

    void playDisplayBestScorePanel()
    {
        _bestScorepanelAnimation.Play("bestScorePanelDisplay");
    }

    void playDisplayAverageScorePanel()
    {
        _averageScorePanelAnimation.Play("averageScorePanelDisplay");
    }

    /// <summary>
    /// Runs on reaching page 0 and loops the Milevan text idle clip after its display clip ends.
    /// </summary>
    IEnumerator displayMilevanText()
    {
        bool played = false;
        StartCoroutine(_MilevanTextAnimation.Play("milevanTextDisplay", false, (what) =>
        {
            played = true;
        }));

        while (!played)
        {
            yield return null;
        }

        played = false;
        if (!played)
        {
            InvokeRepeating("playIndleMilevanText", 1f, 2.5f);
        }
    }

    void playIndleMilevanText()
    {
        _MilevanTextAnimation.Play("milevanTextIndle");
    }

    /// <summary>
    /// Unlike the others this one only waits for the clip and starts no idle loop.
    /// </summary>
    IEnumerator displayPlayNowText()
    {
        bool played = false;
        StartCoroutine(_playnowTextAnimation.Play("textplaynowDisplay", false, (what) =>
        {
            played = true;
        }));

        while (!played)
        {
            yield return null;
        }

        played = false;
    }

    /// <summary>
    /// Idle loop for the play-now button on page 0; rightPageAnimationPlay cancels it when leaving
    /// that page.
    /// </summary>
    IEnumerator displayPlayNowBtn()
    {
        bool played = false;
        StartCoroutine(_playNowBtnAnimation.Play("buttonDisplay", false, (what) =>
        {
            played = true;
        }));

        while (!played)
        {
            yield return null;
        }

        played = false;
        if (!played)
        {
            InvokeRepeating("playIndlePlayNowBtn", 1f, 2.5f);
        }
    }

    void playIndlePlayNowBtn()
    {
        _playNowBtnAnimation.Play("buttonIndle");
    }

    #endregion

    #region AnimationWhenDragPageRight

    /// <summary>
    /// Param 1 means the user moved forward from page 0 to page 1, so both arrows show, the page-0
    /// idle loops stop and the title and play-button loops restart. Param 2 is the last page, so
    /// the right arrow hides, the page-1 loops stop and the statistics clips run.
    /// </summary>
    void rightPageAnimationPlay(int param)
    {
        if (param == 1)
        {
            _arrowLeft.SetActive(true);
            _arrowRight.SetActive(true);

            CancelInvoke("playIndleMilevanText");
            CancelInvoke("playIndlePlayNowBtn");
            if (!_titleGameAnimation.isPlaying)
            {
                StartCoroutine(displayTitle());
            }
            InvokeRepeating("playIndlePlayBtn", 1f, 2.5f);
        }
        else if (param == 2)
        {
            _arrowRight.SetActive(false);

            CancelInvoke("playIndleTitle");
            CancelInvoke("playIndlePlayBtn");
            StartCoroutine(displayStaticText());
            // Each panel clip is started only if it is not already running, so a quick drag back
            // and forth does not restart it midway.
            if (!_gameplayedPanelAnimation.isPlaying)
            {
                playDisPlayGamePlayedPanel();
            }

            if (!_bestScorepanelAnimation.isPlaying)
            {
                playDisplayBestScorePanel();
            }

            if (!_averageScorePanelAnimation.isPlaying)
            {
                playDisplayAverageScorePanel();
            }
        }
    }

    /// <summary>
    /// Param 0 is the first page, so the left arrow hides and the page-1 loops stop. Param 1 means
    /// the user came back from page 2, so only the statistics idle loop is cancelled before the
    /// title and play-button loops restart.
    /// </summary>
    void leftPageAnimationPlay(int param)
    {
        if (param == 0)
        {
            _arrowLeft.SetActive(false);

            CancelInvoke("playIndleTitle");
            CancelInvoke("playIndlePlayBtn");
            if (!_MilevanTextAnimation.isPlaying)
            {
                StartCoroutine(displayMilevanText());
            }

            if (!_playNowBtnAnimation.isPlaying)
            {
                StartCoroutine(displayPlayNowBtn());
            }

            if (!_playnowTextAnimation.isPlaying)
            {
                StartCoroutine(displayPlayNowText());
            }
        }
        else if (param == 1)
        {
            _arrowLeft.SetActive(true);
            _arrowRight.SetActive(true);

            CancelInvoke("playIndleStaticText");
            if (!_titleGameAnimation.isPlaying)
            {
                StartCoroutine(displayTitle());
            }
            InvokeRepeating("playIndlePlayBtn", 1f, 2.5f);
        }
    }

    #endregion

    #region buttonPanelFunction
    /// <summary>
    /// buttonPanelPlayed is set when the button panel's clip ends and cleared once its coroutine
    /// has seen it; a tap in between is ignored.
    /// </summary>
    public void closeButtonPanelFuction()
    {
        // Each tap plays the button sound, even when the guard below ignores the tap.
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);

        // A hidden panel is shown and a shown panel is hidden; the ShowAds second argument flips
        // to match closeButtonPanel.
        if (closeButtonPanel && !buttonPanelPlayed)
        {
            GameManager.ShowAds(true, false, false);

            StartCoroutine(displayButtonPanel());

            _arrowButtonPanel.sprite = _arrowSprite[0];
        }
        else if (!closeButtonPanel && !buttonPanelPlayed)
        {
            GameManager.ShowAds(true, true, false);

            StartCoroutine(hideButtonPanel());

            _arrowButtonPanel.sprite = _arrowSprite[1];
        }
    }

    IEnumerator displayButtonPanel()
    {
        // The state flips before the clip plays, so the next tap already picks the hide branch.
        closeButtonPanel = false;
        StartCoroutine(_panelButtonBtnAnimation.Play("ButtonPanelDisplay", false, (what) =>
        {
            buttonPanelPlayed = true;
        }));

        while (!buttonPanelPlayed)
        {
            yield return null;
        }

        // Cleared once the coroutine resumes after the clip callback, which re-enables
        // closeButtonPanelFuction.
        buttonPanelPlayed = false;
    }

    IEnumerator hideButtonPanel()
    {
        closeButtonPanel = true;
        StartCoroutine(_panelButtonBtnAnimation.Play("ButtonPanelHide", false, (what) =>
        {
            buttonPanelPlayed = true;
        }));

        while (!buttonPanelPlayed)
        {
            yield return null;
        }

        buttonPanelPlayed = false;
    }

    /// <summary>
    /// Opening a panel hides the scroll view and button strip and activates the panel; this one
    /// also ends with ShowAds(true, true, false) after the first call.
    /// </summary>
    public void OpenShopCandyandPet()
    {
        GameManager.ShowAds(true, false, false);
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _shopPetandCandy.SetActive(true);
        GameManager.ShowAds(true, true, false);
    }

    public void CloseShopCandyandPet()
    {
        GameManager.ShowAds(true, false, false);
        // Closing only sets the Animator bool; nothing in this class reactivates _scrollRect or
        // _panelButtonBtn.
        _shopPetandCandy.GetComponent<Animator>().SetBool("hideShop",true);
    }

    public void OpenInviteFriend()
    {
        GameManager.ShowAds(true, false, false);
        
        // Without a Facebook login the panel is not opened here; the login flow in FBController is
        // started instead.
        if (FB.IsLoggedIn)
        {
            _scrollRect.SetActive(false);
            _panelButtonBtn.SetActive(false);
            _inviteFriendPanel.SetActive(true);
        }
        else
        {
            FBController.FBLoginReadByInviteFriend();
        }
    }

    public void CloseInviteFriend()
    {
        _inviteFriendPanel.GetComponent<Animator>().SetBool("hideInvite", true);
    }

    public void OpenSetting()
    {
        GameManager.ShowAds(true, false, false);
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _settingPanel.SetActive(true);
    }

    public void CloseSetting()
    {
        _settingPanel.GetComponent<Animator>().SetBool("hideSetting", true);
    }

    /// <summary>
    /// The only open method here that makes no ShowAds call.
    /// </summary>
    public void OpenRemoveAds()
    {
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _removeAdsPanel.SetActive(true);
    }

    public void CloseRemoveAds()
    {
        _removeAdsPanel.GetComponent<Animator>().SetBool("hideRemoveAds", true);
    }

    public void OpenLeaderBoard()
    {
        GameManager.ShowAds(true, false, false);
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _leaderboardPanel.SetActive(true);
    }

    public void CloseLeaderBoard()
    {
        GameManager.ShowAds(true, false, false);
        _leaderboardPanel.GetComponent<Animator>().SetBool("hideLeaderBoard", true);
    }

    public void OpenQuitGame()
    {
        GameManager.ShowAds(true, false, false);
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _quitgamePanel.SetActive(true);
    }

    public void CloseQuitGame()
    {
        _quitgamePanel.GetComponent<Animator>().SetBool("hideQuitPanel", true);
    }

    public void OpenInboxGame()
    {
        GameManager.ShowAds(true, false, false);
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _inboxPanel.SetActive(true);
    }

    public void CloseInboxGame()
    {
        _inboxPanel.GetComponent<Animator>().SetBool("hideInbox", true);
    }

    public void OpenTreasurePanel()
    {
        GameManager.ShowAds(true, false, false);
        _scrollRect.SetActive(false);
        _panelButtonBtn.SetActive(false);
        _treasurePanel.SetActive(true);
    }

    public void CloseTreasurePanel()
    {
        _treasurePanel.GetComponent<Animator>().SetBool("hideTreasurePanel", true);
    }
    #endregion

    #region notification funct
    /// <summary>
    /// The text is always replaced, but playNotiAnimation restarts the clips only when neither is
    /// running, so a notification that arrives mid-animation just changes the visible text.
    /// </summary>
    public void displayNotification(string param)
    {
        _notificationPanel.SetActive(true);
        _notificationPanel.transform.GetChild(0).GetComponent<Text>().text = param;
        StartCoroutine(playNotiAnimation());
    }

    IEnumerator playNotiAnimation()
    {
        bool played = false;
        if (!_notificationPanel.GetComponent<Animation>().IsPlaying("notifDisplay") &&
            !_notificationPanel.GetComponent<Animation>().IsPlaying("notifHide"))
        {
            // The display clip runs to its end before the hide clip starts.
            StartCoroutine(_notificationPanel.GetComponent<Animation>().Play("notifDisplay", false, (what) =>
            {
                played = true;
            }));

            while (!played)
            {
                yield return null;
            }

            played = false;
            // The object is deactivated once the hide clip has finished.
            StartCoroutine(_notificationPanel.GetComponent<Animation>().Play("notifHide", false, (what) =>
            {
                _notificationPanel.SetActive(false);
            }));
        }
    }
    #endregion

    #region get time of last gift

    public DateTime getLastTimeGift()
    {
        // An empty string means the key is absent.
        string getDate = PlayerPrefs.GetString("DAILY_GIFT_TIME", string.Empty);
        if (getDate.Equals(string.Empty))
        {
            return DateTime.MinValue;
        }

        // The stored string is read as three ';'-separated integers for year, month and day,
        // giving midnight of that day. A non-numeric part or fewer than three parts makes this
        // throw.
        string[] dateAttr = getDate.Split(';');
        return new DateTime(int.Parse(dateAttr[0]), int.Parse(dateAttr[1]), int.Parse(dateAttr[2]));
    }
    #endregion

    #region DisplayCount Event

    public void DisplayDiamondCountPanel()
    {
        // Both counters slide to local x -240 over 0.3 s; nothing here slides them back.
        _diamondCountPanel.transform.DOLocalMoveX(-240f, 0.3f);
        _missionCountPanel.transform.DOLocalMoveX(-240f, 0.3f);
    }

    public void DisplayPauseBtn()
    {
        _pauseButton.transform.DOLocalMoveX(320f, 0.3f);
    }

    #endregion

    #region MissionProcess

    /// <summary>
    /// A coroutine the caller must start. It shows the mission description, waits 2 s of scaled
    /// time, then slides the text off and calls Main.Instance.InitGameObject, unless SkipMission
    /// ran during the wait.
    /// </summary>
    public IEnumerator DisplayMissionTextPanel()
    {
        _QuestMissionText.SetActive(true);
        _QuestMissionText.transform.GetChild(1).GetComponent<Text>().text = "MISSION\n" + QuestManager.missions._description;
        _QuestMissionText.transform.DOLocalMoveY(-500, 0.3f);
        yield return new WaitForSeconds(2.0f);
        if (!skipMission)
        {
            _QuestMissionText.transform.DOLocalMoveY(-1000, 0.5f).OnComplete(Main.Instance.InitGameObject);
            Instance._DisplayMissionProgressBtn.SetActive(true);
        }
    }

    /// <summary>
    /// The quest text slides out and is deactivated, and the warning slides in; InitGameObject is
    /// then called by AcceptSkipMission's fallback or by CancelSkipMission.
    /// </summary>
    public void SkipMission()
    {
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);

        skipMission = true;
        
        _QuestMissionText.transform.DOLocalMoveY(-1000, 0.3f).OnComplete(InactiveQuestMissionPanel);
        _WarningMissionText.SetActive(true);    
        _WarningMissionText.transform.DOLocalMoveY(-500, 0.5f);
    }

    private void InactiveQuestMissionPanel()
    {
        Instance._QuestMissionText.SetActive(false);
    }

    public void AcceptSkipMission()
    {
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
        
        // When a rewarded video is ready, only the video is shown here; skipMission stays true and
        // the warning stays on screen.
        if (AdBuddizBinding.RewardedVideo.IsReadyToShow())
        {
            AdsBuddizController.instance.ShowVideoWard();
        }
        else
        {
            // With no video, the quest is dropped: the flag clears, the progress button hides, the
            // stored unfinished-quest marker becomes 0, quests reset, and the game starts once the
            // warning has slid out.
            GameManager.ShowAds(false, true, false);

            skipMission = false;
            _DisplayMissionProgressBtn.SetActive(false);
            PlayerPrefs.SetInt("haveQuestUncomplete", 0);
            Quest.ResetAll();
            _WarningMissionText.transform.DOLocalMoveY(-1000, 0.5f).OnComplete(Main.Instance.InitGameObject);            
        }
    }

    /// <summary>
    /// Keeps the current quest: the progress button returns and the game starts after the warning
    /// slides out.
    /// </summary>
    public void CancelSkipMission()
    {
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
        
        skipMission = false;
        
        Instance._DisplayMissionProgressBtn.SetActive(true);
        
        _WarningMissionText.transform.DOLocalMoveY(-1000, 0.5f).OnComplete(Main.Instance.InitGameObject);
    }

    /// <summary>
    /// Toggles the progress panel. Showing activates it, fills in the description and slides it to
    /// y -525; hiding slides it to y -1000 and deactivates it on completion.
    /// </summary>
    public void DisplayorHideMissionProgressTextPanel()
    {
        if (!displayMissionProgress)
        {
            _MissionProgress.SetActive(true);
            _MissionProgress.transform.GetChild(0).GetComponent<Text>().text =
                "MISSION\n" + QuestManager.missions._description;
            _DisplayMissionProgressBtn.GetComponent<Button>().image.sprite = _progressBtnState[1];
            _MissionProgress.transform.DOLocalMoveY(-525f, 0.3f);
            displayMissionProgress = true;
        }
        else
        {
            _DisplayMissionProgressBtn.GetComponent<Button>().image.sprite = _progressBtnState[0];
            _MissionProgress.transform.DOLocalMoveY(-1000f, 0.3f).OnComplete(InactiveMissionProgress);
            displayMissionProgress = false;
        }
    }

    /// <summary>
    /// A coroutine the caller must start. An open progress panel is slid away without clearing
    /// displayMissionProgress, so HideMissionProgressBtn can bring it back after the 2 s banner.
    /// </summary>
    public IEnumerator DisplayMissionCompletedTextPanel()
    {
        if (displayMissionProgress)
        {
            _DisplayMissionProgressBtn.GetComponent<Button>().image.sprite = _progressBtnState[0];
            _MissionProgress.transform.DOLocalMoveY(-1000f, 0.1f);
        }
        _DisplayMissionProgressBtn.SetActive(false);
        _MissionCompetedText.SetActive(true);
        _MissionCompetedText.transform.DOLocalMoveY(-525f, 0.3f);
        yield return new WaitForSeconds(2.0f);
        _MissionCompetedText.transform.DOLocalMoveY(-1000f, 0.3f).OnComplete(HideMissionProgressBtn);
    }

    /// <summary>
    /// Restores the progress button, and the panel too if it was shown before the completion
    /// banner.
    /// </summary>
    private void HideMissionProgressBtn()
    {
        _DisplayMissionProgressBtn.SetActive(true);
        if (displayMissionProgress)
        {
            _DisplayMissionProgressBtn.GetComponent<Button>().image.sprite = _progressBtnState[1];
            // Slides the panel back in; it stays active, as displayMissionProgress says.
            _MissionProgress.transform.DOLocalMoveY(-525f, 0.3f);
        }
    }

    private void InactiveMissionProgress()
    {
        _MissionProgress.SetActive(false);
    }

    #endregion

    #region pause panel function

    /// <summary>
    /// timeScale 0 freezes scaled time; SetUpdate(true) runs the slide on unscaled time so it still
    /// moves while paused.
    /// </summary>
    public void OpenPausePanel()
    {
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
        
        GameManager.ShowAds(false, true, false);
        
        Time.timeScale = 0;
        _pausePanel.SetActive(true);
        _pausePanel.transform.GetChild(0).DOLocalMoveX(0f, 0.5f).SetUpdate(true);
    }

    public void ClosePausePanel()
    {
        _pausePanel.GetComponent<Animator>().SetBool("hidePausePanel", true);
        // Time resumes only when the slide to x 800 finishes, so the game stays frozen during the
        // close animation.
        _pausePanel.transform.GetChild(0).DOLocalMoveX(800f, 0.5f).SetUpdate(true).OnComplete(SetTimeScale);
    }

    private void SetTimeScale()
    {
        Time.timeScale = 1;
    }

    #endregion

    #region Diamond Point

    /// <summary>
    /// Floats the pop-up to y 500 while text and icon fade over 2 s. The icon fade's completion
    /// snaps it back to y 400 and full alpha, then deactivates it, so the next call starts from the
    /// same place.
    /// </summary>
    public void DisplayGetDiamondPanel(int diamondCount)
    {
        _getDiamondPanel.SetActive(true);
        _getDiamondPanel.transform.GetChild(1).GetComponent<Text>().text = " + " + diamondCount;

        _getDiamondPanel.transform.DOLocalMoveY(500f, 2f);
        _getDiamondPanel.transform.GetChild(1).GetComponent<Text>().DOFade(0f, 2f);
        _getDiamondPanel.transform.GetChild(0).GetComponent<Image>().DOFade(0f, 2f)
            .OnComplete(ResetGetDiamondPanel);
    }

    private void ResetGetDiamondPanel()
    {
        _getDiamondPanel.transform.DOLocalMoveY(400f, 0f);
        _getDiamondPanel.transform.GetChild(1).GetComponent<Text>().DOFade(1f, 0f);
        _getDiamondPanel.transform.GetChild(0).GetComponent<Image>().DOFade(1f, 0f);
        
        _getDiamondPanel.SetActive(false);
    }

    #endregion

    #region Mission Point

    /// <summary>
    /// Same float, fade and reset cycle as the diamond pop-up, for mission points.
    /// </summary>
    public void DisplayGetMissionPointPanel(int missionPoint)
    {
        _getMissionPointPanel.SetActive(true);
        _getMissionPointPanel.transform.GetChild(1).GetComponent<Text>().text = " + " + missionPoint;

        _getMissionPointPanel.transform.DOLocalMoveY(500f, 2f);
        _getMissionPointPanel.transform.GetChild(1).GetComponent<Text>().DOFade(0f, 2f);
        _getMissionPointPanel.transform.GetChild(0).GetComponent<Image>().DOFade(0f, 2f)
            .OnComplete(ResetGetMissionPanel);
    }

    private void ResetGetMissionPanel()
    {
        _getMissionPointPanel.transform.DOLocalMoveY(400f, 0f);
        _getMissionPointPanel.transform.GetChild(1).GetComponent<Text>().DOFade(1f, 0f);
        _getMissionPointPanel.transform.GetChild(0).GetComponent<Image>().DOFade(1f, 0f);
        
        _getMissionPointPanel.SetActive(false);
    }

    #endregion

    #region Perfect Score
    public void DisplayGetScorePerfect()
    {
        _getScorePerfectPanel.SetActive(true);
        // The bonus shown is 3 plus perfectCount minus 1; for example, perfectCount 1 gives "+ 3"
        // and perfectCount 4 gives "+ 6".
        _getScorePerfectPanel.transform.GetChild(0).GetComponent<Text>().text = "+ " + (3+(Main.Instance.perfectCount-1)).ToString();

        // Floats to y 425 over 2 s; the reset puts it back at y 350 with full alpha.
        _getScorePerfectPanel.transform.DOLocalMoveY(425f, 2f);
        _getScorePerfectPanel.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 2f).OnComplete(ResetScorePerfectPanel);
    }

    private void ResetScorePerfectPanel()
    {
        _getScorePerfectPanel.transform.DOLocalMoveY(350f, 0f);
        _getScorePerfectPanel.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 0f);

        _getScorePerfectPanel.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Removes every PlayerPrefs key, including DAILY_GIFT_TIME, so getLastTimeGift returns
    /// MinValue the next time Start runs.
    /// </summary>
    public void ResetALLLLLLLLL()
    {
        PlayerPrefs.DeleteAll();
    }

    #region Change Background

    /// <summary>
    /// Cross-fades between two background layers: the visible one fades out over 0.5 s while the
    /// other is activated with the next set of sprites. If both layers are active or both inactive,
    /// nothing happens.
    /// </summary>
    public void changeBackground()
    {
        if (_bgObj1.activeSelf == true && _bgObj2.activeSelf == false)
        {
            // The index wraps: with three backgrounds, index 2 goes back to 0.
            if (backgroundIndex == _bgImage.Length-1)
            {
                backgroundIndex = 0;
            }
            else
            {
                backgroundIndex = backgroundIndex + 1;
            }
            // InactiveObj1 restores full alpha before deactivating, so the layer is opaque the
            // next time it is reused.
            _bgObj1.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(InactiveObj1);

            _bgObj2.SetActive(true);
            _bgObj2.GetComponent<Image>().sprite = _bgImage[backgroundIndex];
            _ground.GetComponent<Image>().sprite = _groundImage[backgroundIndex];
            _grass1.GetComponent<Image>().sprite = _grassImage[backgroundIndex];
            _grass2.GetComponent<Image>().sprite = _grassImage[backgroundIndex];
            _bgObj2.GetComponent<Image>().DOFade(1f, 0.5f);
        }
        else if (_bgObj1.activeSelf == false && _bgObj2.activeSelf == true)
        {
            if (backgroundIndex == _bgImage.Length-1)
            {
                backgroundIndex = 0;
            }
            else
            {
                backgroundIndex = backgroundIndex + 1;
            }
            
            _bgObj2.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(InactiveObj2);

            _bgObj1.SetActive(true);
            _bgObj1.GetComponent<Image>().sprite = _bgImage[backgroundIndex];
            _ground.GetComponent<Image>().sprite = _groundImage[backgroundIndex];
            _grass1.GetComponent<Image>().sprite = _grassImage[backgroundIndex];
            _grass2.GetComponent<Image>().sprite = _grassImage[backgroundIndex];
            
            _bgObj1.GetComponent<Image>().DOFade(1f, 0.5f);
        }
    }

    #endregion

    #region playStoreOnline
    /// <summary>
    /// Opens the app's store listing through a market scheme URI, which Android hands to the store
    /// app.
    /// </summary>
    public void GooglePlayStoreBtn()
    {
        Application.OpenURL("market://details?id=" + "number.puzzle.electric");
    }
    #endregion

    #region ChangeBackground
    /// <summary>
    /// Completion of the fade-out resets alpha to 1 instantly and deactivates the layer, leaving
    /// the other layer as the only active one for the next changeBackground check.
    /// </summary>
    private void InactiveObj1()
    {
        _bgObj1.GetComponent<Image>().DOFade(1f, 0f);
        _bgObj1.SetActive(false);
    }

    private void InactiveObj2()
    {
        _bgObj2.GetComponent<Image>().DOFade(1f, 0f);
        _bgObj2.SetActive(false);
    }
    #endregion

    #region Perfect Flash

    /// <summary>
    /// Fades the flash to full over 0.15 s, then snaps it to transparent and deactivates it, so
    /// each call starts from alpha 0.
    /// </summary>
    public void DisplayFlash()
    {
        _perfectFlash.SetActive(true);
        _perfectFlash.GetComponent<Image>().DOFade(1f, 0.15f).OnComplete(ResetFlash);
    }

    private void ResetFlash()
    {
        _perfectFlash.GetComponent<Image>().DOFade(0f, 0f);
        _perfectFlash.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Starts GameManager.SharePicture with a title, a caption and a store link built from this
    /// build's bundle identifier.
    /// </summary>
    public void FbShare()
    {
        StartCoroutine(GameManager.SharePicture("Feed Me Candy","Feed Me Candy","https://play.google.com/store/apps/details?id="+Application.bundleIdentifier));
    }
    
    IEnumerator takeScreenShotandShare()
    {
        // Waiting for the end of the frame lets rendering finish before ReadPixels copies the
        // screen.
        yield return new WaitForEndOfFrame();
        Texture2D myScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        myScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        myScreenShot.Apply();

        byte[] screenshot = myScreenShot.EncodeToPNG();


        var wwwForm = new WWWForm();
        // Time.time gives each upload a different file name within the session.
        string picName = "leaderboard_" + Time.time + ".png";
        wwwForm.AddBinaryData("image", screenshot, picName);
        // Posts the PNG as the multipart field "image" to the Graph API photos edge of the
        // logged-in user, with PostPicCallback receiving the result.
        FB.API("me/photos", HttpMethod.POST, PostPicCallback, wwwForm);


    }
    /// <summary>
    /// Any non-null result object is reported as success; its error fields are not read.
    /// </summary>
    void PostPicCallback(IGraphResult result)
    {
        Debug.Log(result.RawResult);
        if (result != null)
        {
            Debug.Log("Share successfully!");
        }
        else
        {
            Debug.Log("Share failed!");
        }
    }

    #region Login Logout Button

    /// <summary>
    /// When logged out, this starts the login flow from settings. When logged in, it logs out,
    /// resets the button sprite and shows the stored username, or "Guest" when none is stored.
    /// </summary>
    public void LogInOutFb()
    {
        if (!FB.IsLoggedIn)
        {
            FBController.FBLoginReadBySetting();
        }
        else
        {
            FBController.FBLogout();
            _loginFbBtn.GetComponent<Button>().image.sprite = _loginFbState[0];

            if (!PlayerPrefs.HasKey("username"))
            {
                // A NullReferenceException from a missing SettingManager instance or name field is
                // caught, so logout still finishes.
                try
                {
                    SettingManager.Instance._myChangeName.text = "Guest";
                }
                catch (NullReferenceException)
                {
                }
            }
            else
            {
                try
                {
                    SettingManager.Instance._myChangeName.text = PlayerPrefs.GetString("username");
                }
                catch (NullReferenceException)
                {
                }
            }
        }
    }

    #endregion
}
