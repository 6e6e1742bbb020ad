/*
 * Shows score, statistics, gem, mission and invite figures on UI Text fields and plays short
 * feedback effects, all driven by events. Start subscribes handlers for EvenID events, loads
 * today's and seven-day data through ScoreDataManager, then fills the main-screen statistics from
 * it and from PlayerPrefs keys. Later events refresh single fields: hits update the score and the
 * perfect-streak digits, a fall refreshes the statistics, and gem, mission and invite changes
 * reread their PlayerPrefs counts. Highscore, previous and average notices are shown, animated
 * with DOTween and hidden again when the tween completes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITextManager : MonoBehaviour
{
    #region Field

    [SerializeField]
    private Text scoreText_Play = null;
    [SerializeField]
    private Text achievementScoreText_Play = null;
    [SerializeField]
    private GameObject _perfectText = null;
    [SerializeField]
    private Sprite[] _number = null;

    [SerializeField]
    private GameObject _averageText = null;
    [SerializeField]
    private GameObject _previousText = null;
    [SerializeField]
    private Text shootText_Play = null;

    [SerializeField]
    private Text bestscoreText_Main = null;

    // main right

    // today
    [SerializeField]
    private Text gamePlayedTodayText_MainRight = null;

    [SerializeField]
    private Text gamePlayedAllTimeText_MainRight = null;

    [SerializeField]
    private Text gamePlayed7DaysText_MainRight = null;

    [SerializeField]
    private Text bestScoreTodayText_MainRight = null;

    [SerializeField]
    private Text bestScoreAllTimeText_MainRight = null;

    [SerializeField]
    private Text bestScore7DaysText_MainRight = null;

    [SerializeField]
    private Text averageScoreTodayText_MainRight = null;

    [SerializeField]
    private Text averageScoreAllTimeText_MainRight = null;

    [SerializeField]
    private Text averageScore7DaysText_MainRight = null;



    [SerializeField]
    private Text gemCount = null;
    [SerializeField]
    private Text gemCount_PlayScreen = null;
    [SerializeField]
    private Text missionCount_PlayScreen = null;

    [SerializeField]
    private Text invitedFriendNumber = null;

    [SerializeField]
    private Text missionCountNumber = null;


    #endregion

    #region Method

    private void Awake()
    {

        // The component removes itself when either play-screen score field is unassigned, or when
        // every remaining statistic field is unassigned; once destroyed here, Start does not run,
        // so none of the listeners are registered.
        if (scoreText_Play == null || achievementScoreText_Play == null || (shootText_Play == null && bestscoreText_Main == null && gamePlayedTodayText_MainRight == null && gamePlayedAllTimeText_MainRight == null &&  gamePlayed7DaysText_MainRight == null && bestScoreTodayText_MainRight == null && bestScoreAllTimeText_MainRight == null && bestScore7DaysText_MainRight == null && averageScoreTodayText_MainRight == null && averageScoreAllTimeText_MainRight == null && averageScore7DaysText_MainRight == null))
        {
            DestroyImmediate(this);
        }

    }

    private void Start()
    {

        // Each handler is wrapped in a lambda matching the listener signature; OnCandyShootHit
        // casts the payload to string and OnGetAverageScore to int, so other payload types make
        // the cast throw.
        this.RegisterListener(EvenID.OnUserGetGem, (sender, param) =>
        {
            OnGetGem();
        });

        this.RegisterListener(EvenID.OnCandyShootHit, (sender, param) =>
        {
            OnCandyShootHit((string)param);
        });

        this.RegisterListener(EvenID.OnStartGame, (sender, param) =>
        {
            ResetText();
        });

        this.RegisterListener(EvenID.OnCandyShootFall, (sender, param) =>
        {
            DisplayTextOverGame();
        });

        this.RegisterListener(EvenID.OnUserGetPreviousScore, (sender, param) =>
        {
            OnGetPreviousScore();
        });

        this.RegisterListener(EvenID.OnUserGetAverageScore, (sender, param) =>
        {
            OnGetAverageScore((int)param);
        });

        this.RegisterListener(EvenID.OnUserGetHighScore, (sender, param) =>
        {
            OnGetHighScore();
        });

        this.RegisterListener(EvenID.OnGemChange, (sender, param) =>
        {
            OnGemChange();

        });

        this.RegisterListener(EvenID.OnUserInvitedFriendSuccessfully, (sender, param) =>
        {
            OnInvitedFriendChange();

        });

        this.RegisterListener(EvenID.OnMissionPointChange, (sender, param) =>
        {
            OnMissionPointChange();

        });

        // The today key is the string form of today's date at midnight, and DateTime.ToString uses
        // the current culture's format.
        ScoreDataManager.Instance.LoadTodayDataFromXml(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).ToString());
        ScoreDataManager.Instance.Load7DaysDataFromXml();

        // Both loads above must finish before these ScoreDataManager statics are read.
        gamePlayedTodayText_MainRight.text = ScoreDataManager.GamesPlayedToDays.ToString();
		// A missing key shows "0"; PlayerPrefs.GetInt also returns 0 for a missing key, so the
		// check only makes that default explicit.
		if (!PlayerPrefs.HasKey("COUNT_TIME_PLAY")) {
			gamePlayedAllTimeText_MainRight.text = "0";
		} else {
			gamePlayedAllTimeText_MainRight.text = PlayerPrefs.GetInt ("COUNT_TIME_PLAY").ToString();
		}
        gamePlayed7DaysText_MainRight.text = ScoreDataManager.GamesPlayed7Days.ToString();



        bestScoreTodayText_MainRight.text = ScoreDataManager.BestScoreToDays.ToString();
		if (!PlayerPrefs.HasKey("BEST_SCORE")) {
			bestScoreAllTimeText_MainRight.text = "0";
		} else {
			bestScoreAllTimeText_MainRight.text = PlayerPrefs.GetInt ("BEST_SCORE").ToString();
		}
		bestScore7DaysText_MainRight.text = ScoreDataManager.BestScore7Days.ToString();


		// Averages use integer division and are truncated, so a total of 250 over 3 games shows
		// 83; with zero games "0" is shown instead of dividing.
		if(ScoreDataManager.GamesPlayedToDays == 0) {
			averageScoreTodayText_MainRight.text = "0";
		} else {
			averageScoreTodayText_MainRight.text = (ScoreDataManager.TotalScoreToDays/ScoreDataManager.GamesPlayedToDays).ToString();
		}
        
		// "0" is shown when total and count are both zero or both keys are absent; otherwise the
		// total is divided by the count.
		if ((PlayerPrefs.GetInt ("TOTAL_SCORE") == 0 && PlayerPrefs.GetInt ("COUNT_TIME_PLAY") == 0) || (!PlayerPrefs.HasKey ("TOTAL_SCORE") && !PlayerPrefs.HasKey ("COUNT_TIME_PLAY"))) {
			averageScoreAllTimeText_MainRight.text = "0";
		} else {
			averageScoreAllTimeText_MainRight.text = (PlayerPrefs.GetInt ("TOTAL_SCORE")/PlayerPrefs.GetInt ("COUNT_TIME_PLAY")).ToString ();
		}

		if(ScoreDataManager.GamesPlayed7Days == 0) {
			averageScore7DaysText_MainRight.text = "0";
		} else {
			averageScore7DaysText_MainRight.text = (ScoreDataManager.TotalScore7Days / ScoreDataManager.GamesPlayed7Days).ToString();
		}

        // This block overwrites the all-time best set above: both texts show BEST_SCORE only when
        // PREVIOUS_SCORE also exists, and "0" otherwise.
        if (PlayerPrefs.HasKey("PREVIOUS_SCORE") && PlayerPrefs.HasKey("BEST_SCORE"))
        {
			bestscoreText_Main.text = "" + PlayerPrefs.GetInt("BEST_SCORE").ToString();
			bestScoreAllTimeText_MainRight.text = PlayerPrefs.GetInt ("BEST_SCORE").ToString ();

        }
        else
        {
            bestscoreText_Main.text = "0";
			bestScoreAllTimeText_MainRight.text = "0";
        }

		// GetInt returns 0 for keys never saved, so a fresh install shows 0 gems and missions.
		gemCount.text = PlayerPrefs.GetInt("GEM_COUNT").ToString();
		gemCount_PlayScreen.text = PlayerPrefs.GetInt("GEM_COUNT").ToString();

		missionCountNumber.text = PlayerPrefs.GetInt ("MISSION_COUNT").ToString ();
		missionCount_PlayScreen.text = PlayerPrefs.GetInt ("MISSION_COUNT").ToString ();

		invitedFriendNumber.text = PlayerPrefs.GetInt ("INVITED_FRIEND").ToString () + " Invited";

		missionCountNumber.text = PlayerPrefs.GetInt ("MISSION_COUNT").ToString ();

    }

    private void ResetText()
    {
        // Runs at each game start, so the play-screen score shows Main.Score's value at that
        // moment.
        scoreText_Play.text = Main.Score.ToString();
    }

    private void DisplayTextOverGame()
    {
        // Repeats Start's statistics refresh when the candy falls, but here the main best score
        // carries the "BEST SCORE: " prefix.
        bestscoreText_Main.text = "BEST SCORE: " + PlayerPrefs.GetInt("BEST_SCORE").ToString();

        gamePlayedTodayText_MainRight.text = ScoreDataManager.GamesPlayedToDays.ToString();
		if (!PlayerPrefs.HasKey("COUNT_TIME_PLAY")) {
			gamePlayedAllTimeText_MainRight.text = "0";
		} else {
			gamePlayedAllTimeText_MainRight.text = PlayerPrefs.GetInt ("COUNT_TIME_PLAY").ToString();
		}
        gamePlayed7DaysText_MainRight.text = ScoreDataManager.GamesPlayed7Days.ToString();

        bestScoreTodayText_MainRight.text = ScoreDataManager.BestScoreToDays.ToString();
		if (!PlayerPrefs.HasKey("BEST_SCORE")) {
			bestScoreAllTimeText_MainRight.text = "0";
		} else {
			bestScoreAllTimeText_MainRight.text = PlayerPrefs.GetInt ("BEST_SCORE").ToString();
		}
        bestScore7DaysText_MainRight.text = ScoreDataManager.BestScore7Days.ToString();

       
        averageScoreTodayText_MainRight.text = (ScoreDataManager.TotalScoreToDays / ScoreDataManager.GamesPlayedToDays).ToString();
     
		if (!PlayerPrefs.HasKey("TOTAL_SCORE")) {
			averageScoreAllTimeText_MainRight.text = "0";
		} else {
			averageScoreAllTimeText_MainRight.text = (PlayerPrefs.GetInt ("TOTAL_SCORE")/PlayerPrefs.GetInt ("COUNT_TIME_PLAY")).ToString ();
		}

        averageScore7DaysText_MainRight.text = (ScoreDataManager.TotalScore7Days/ ScoreDataManager.GamesPlayed7Days).ToString();
       
    }

    private void OnCandyShootHit(string param)
    {

        // param is compared by value; only "PERFECT" and "NORMAL" update the score text, and any
        // other value changes nothing.
        if (param.Equals("PERFECT"))
        {
            scoreText_Play.text = Main.Score.ToString();
            // A first perfect shows the popup with both digit children hidden.
            if(Main.Instance.perfectCount == 1)
            {
                _perfectText.SetActive(true);
                _perfectText.transform.GetChild(1).gameObject.SetActive(false);
                _perfectText.transform.GetChild(2).gameObject.SetActive(false);
            }
            else if (Main.Instance.perfectCount > 1)
            {

                // Streaks of 2 to 9 show one digit, using the count directly as the index into
                // _number, so _number needs entries up to index 9.
                if(Main.Instance.perfectCount < 10)
                {
                    _perfectText.SetActive(true);
                    _perfectText.transform.GetComponent<Animator>().SetBool("popup",true);
                    _perfectText.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(1).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = _number[Main.Instance.perfectCount];


                }
                else if (Main.Instance.perfectCount >= 10 && Main.Instance.perfectCount <= 99)
                {

                    _perfectText.SetActive(true);
                    _perfectText.transform.GetComponent<Animator>().SetBool("popup", true);
                    _perfectText.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(1).gameObject.SetActive(true);
                    // Two-digit streaks are split into tens and units: a count of 47 shows
                    // _number[4] then _number[7].
                    _perfectText.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = _number[Main.Instance.perfectCount/10];
                    _perfectText.transform.GetChild(2).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = _number[Main.Instance.perfectCount%10];

                }
                else if (Main.Instance.perfectCount > 99)
                {
                    // Counts above 99 are shown as 99.
                    _perfectText.SetActive(true);
                    _perfectText.transform.GetComponent<Animator>().SetBool("popup", true);
                    _perfectText.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(1).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = _number[9];
                    _perfectText.transform.GetChild(2).gameObject.SetActive(true);
                    _perfectText.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = _number[9];

                }
            }    
        }

        if (param.Equals("NORMAL"))
        {
            scoreText_Play.text = Main.Score.ToString();
        }
    }

    #region Previous Score

    private void OnGetPreviousScore()
    {
        _previousText.gameObject.SetActive(true);
        // Scales to 0.45 over 0.25 s and yoyos back; four loops make two pulses in about one
        // second, after which the object is hidden.
        _previousText.transform.DOScale(0.45f, 0.25f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
        {
            _previousText.gameObject.SetActive(false);
        });
    }
    #endregion

    #region Average Score

    private void OnGetAverageScore(int param)
    {
        // Plays the same pulse-and-hide effect as the previous-score notice.
        _averageText.gameObject.SetActive(true);
        _averageText.transform.DOScale(0.45f, 0.25f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
        {
            _averageText.gameObject.SetActive(false);
        });
    }

    #endregion

    #region High Score

    private void OnGetHighScore()
    {
        achievementScoreText_Play.gameObject.SetActive(true);
        achievementScoreText_Play.text = "NEW HIGHSCORE";
        // Fades out over 1.5 s; on completion full alpha is restored instantly before hiding, so
        // the next highscore notice starts visible.
        achievementScoreText_Play.DOFade(0f, 1.5f).OnComplete(() =>
        {
            achievementScoreText_Play.DOFade(1f, 0f);
            achievementScoreText_Play.gameObject.SetActive(false);
        });
    }

    #endregion

    #region Get Gem

    private void OnGetGem()
    {
        // Only forwards to InitScript; the gem texts are refreshed by the OnGemChange handler, not
        // by this method.
        InitScript.Instance.AddGem(1);
    }

    #endregion

    #region Gem Change

    private void OnGemChange()
    {
        // The main and play-screen gem texts both read the same PlayerPrefs key.
        gemCount.text = PlayerPrefs.GetInt("GEM_COUNT").ToString();
        gemCount_PlayScreen.text = PlayerPrefs.GetInt("GEM_COUNT").ToString();
    }

    #endregion

    #region Invited Friend Change

    private void OnInvitedFriendChange()
    {
        invitedFriendNumber.text = PlayerPrefs.GetInt("INVITED_FRIEND").ToString() + " Invited";
    }

    #endregion

    #region Mission Point Change

    private void OnMissionPointChange()
    {
        // Both mission displays reread MISSION_COUNT.
        missionCount_PlayScreen.text = PlayerPrefs.GetInt("MISSION_COUNT").ToString();

        missionCountNumber.text = PlayerPrefs.GetInt("MISSION_COUNT").ToString();
    }

    #endregion

    #endregion

}
