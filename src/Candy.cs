/*
 * Runs the candy for one round while Main reports Playing. The first click shows the star effect
 * and, unless a UI object is selected, launches the candy upward once. Each frame until the round
 * ends, it checks whether the candy's bottom edge has passed the screen top. When it has, scores
 * are saved, today's stats are updated and reloaded, the best score is submitted and a die event
 * is posted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;



public class Candy : MonoBehaviour
{

    [SerializeField]
    float topBorder;
    Bounds selfBounds;
    bool shoot;
    bool checkFail;
    Transform selfTranform;

    DateTime currentDay;

    void Awake()
    {
        // World-space Y of the screen's top edge; it replaces any serialized value.
        topBorder = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
    }

    void Start()
    {
        selfTranform = GetComponent<Transform>();
        selfBounds = GetComponent<Collider2D>().bounds;
    }

    void Update()
    {
        if (Main.Instance.GameStatus == GameState.Playing)
        {
            if (Input.GetMouseButtonDown(0) && shoot == false)
            {
                if (!Main.Instance._starEffect.gameObject.activeSelf)
                {
                    Main.Instance._starEffect.gameObject.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z));
                    Main.Instance._starEffect.gameObject.SetActive(true);
                    Main.Instance._starEffect.Clear();
                    Main.Instance._starEffect.Play();
                }

                // A click while a UI object is selected still shows the star effect but does not
                // launch the candy.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    shoot = true;

                    SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._shoot);

                    // 1000 * 4 / 5 gives an upward force of 800.
                    GetComponent<Rigidbody2D>().AddForce(Vector2.up * 1000 * 4 / 5);

                    Main.Instance.FollowCandy();
                }
            }

            if (checkFail == false)
            {
                CheckCandyShootFail();
            }
        }
    }

    void CheckCandyShootFail()
    {
        // The bottom edge is the centre minus half the height: a centre of 6.0 and a height of 1.0
        // give 5.5, which passes a topBorder of 5.0.
        if (selfTranform.position.y - selfBounds.size.y / 2 > topBorder)
        {
            SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._fail);

            checkFail = true;
            Main.Instance.ResetCamera();
            // Both flags stay set, so the round ends once and no later click launches the candy.
            shoot = true;

            PlayerPrefs.SetInt("PREVIOUS_SCORE", Main.Score);
            PlayerPrefs.SetInt("TOTAL_SCORE", PlayerPrefs.GetInt("TOTAL_SCORE") + Main.Score);

            // Today at midnight; its ToString is the day key for every ScoreDataManager call.
            currentDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            bool hasCurrentDay = ScoreDataManager.Instance.HasCurrentDay(currentDay.ToString());
            DateTime oldDay = ScoreDataManager.Instance.GetOldDay(currentDay.ToString());

            Debug.Log(hasCurrentDay);

            if (hasCurrentDay == true)
            {
                // For an existing day, one more game is counted, the best is kept as the maximum
                // and the score is added to the total.
                ScoreDataManager.GamesPlayedToDays++;

                if (ScoreDataManager.BestScoreToDays < Main.Score)
                {
                    ScoreDataManager.BestScoreToDays = Main.Score;
                }
                ScoreDataManager.TotalScoreToDays += Main.Score;

                ScoreDataManager.Instance.UpdateCurrenDayXml(currentDay.ToString(),
                                                             ScoreDataManager.GamesPlayedToDays,
                                                             ScoreDataManager.BestScoreToDays,
                                                             ScoreDataManager.TotalScoreToDays);
            }
            else
            {
                // A default DateTime from GetOldDay means there is no earlier day record, so a new
                // one starts with one game and this score as both best and total.
                if (oldDay == new DateTime())
                {
                    ScoreDataManager.Instance.WriteToXml(currentDay.ToString(), 1, Main.Score, Main.Score);
                }
                else
                {
                    ScoreDataManager.Instance.RemoveCurrentDayXml(oldDay.ToString(),
                                                                  currentDay.ToString(),
                                                                  1,
                                                                  Main.Score,
                                                                  Main.Score);
                }
            }

            // Reloaded after the write so the loaded stats include this round.
            ScoreDataManager.Instance.LoadTodayDataFromXml(currentDay.ToString());
            ScoreDataManager.Instance.Load7DaysDataFromXml();

            // A tutorial round clears the flag and hides its text instead of resetting the start
            // time.
            if (!Main.Instance.HowToPlay)
            {
                Main.Instance._startTimePlay = DateTime.Now;
            }
            else
            {
                Main.Instance.HowToPlay = false;
                Main.Instance._TutorialText.SetActive(false);
            }

            Debug.Log(PlayerPrefs.GetString("username"));

            // Submits the stored BEST_SCORE, not this round's score.
            StartCoroutine(HTTPControllerScript.SubmitScore(PlayerPrefs.GetInt("BEST_SCORE")));

            Main.Instance.initObj = false;

            this.PostEvent(EvenID.OnMonsterPlayDieAnim);
        }
    }
}
