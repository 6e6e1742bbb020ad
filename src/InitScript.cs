/*
 * Keeps the player's gem and mission-point totals in static fields, loads them from PlayerPrefs in
 * Start and writes them back whenever an Add or Sub method changes them. Awake publishes the
 * instance, records a spawn position and calls FBController.FBInit. Each Add or Sub call saves the
 * new total and then posts a change event so listeners can refresh.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitScript : MonoBehaviour
{
    public static InitScript Instance;
    public float _speedOfMonster;
    public static float speedCandy = 10;
    public static float speedDefaultMonster = 0.25f;
    public static Vector3 startPos;
    private static int gem_Count;
    private static int missionComplete;

    public static int Gem_Count {
        get {
            return gem_Count;
        }

        set {
            gem_Count = value;
        }
    }

    public static int Mission_Complete {
        get {
            return missionComplete;
        }

        set {
            missionComplete = value;
        }
    }


    private void Awake()
    {
        Instance = this;
        // The screen point is centred horizontally, a fifth of the height up and 10 units in front
        // of the camera; on a 1080x1920 screen that is (540, 384, 10) before conversion.
        startPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 5, 10));
        FBController.FBInit();
    }

    void Start()
    {
        // Each flag is created as 0 only when it is missing, so values saved in earlier sessions
        // survive.
        if (!PlayerPrefs.HasKey("INVITED_FRIEND"))
        {
            PlayerPrefs.SetInt("INVITED_FRIEND", 0);
        }
        if (!PlayerPrefs.HasKey("GIFT_10"))
        {
            PlayerPrefs.SetInt("GIFT_10", 0);
        }
        if (!PlayerPrefs.HasKey("GIFT_20"))
        {
            PlayerPrefs.SetInt("GIFT_20", 0);
        }
        if (!PlayerPrefs.HasKey("GIFT_30"))
        {
            PlayerPrefs.SetInt("GIFT_30", 0);
        }
        if (!PlayerPrefs.HasKey("GIFT_40"))
        {
            PlayerPrefs.SetInt("GIFT_40", 0);
        }

        if (!PlayerPrefs.HasKey("GEM_COUNT"))
        {
            Gem_Count = 0;
            PlayerPrefs.SetInt("GEM_COUNT", Gem_Count);

        }
        else
        {
            Gem_Count = PlayerPrefs.GetInt("GEM_COUNT");
        }

        if (!PlayerPrefs.HasKey("MISSION_COUNT"))
        {
            // Unlike the gem total, this default is not written out; MISSION_COUNT is first saved
            // by AddMission or SubMission.
            Mission_Complete = 0;
        }
        else
        {
            Mission_Complete = PlayerPrefs.GetInt("MISSION_COUNT");
        }
    }

    public void AddGem(int gemNumber)
    {
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._getDiamond);
        Gem_Count += gemNumber;
        PlayerPrefs.SetInt("GEM_COUNT", Gem_Count);
        ManageUI.Instance.DisplayGetDiamondPanel(gemNumber);
        // The event is posted after saving, so listeners that read Gem_Count see the new total.
        this.PostEvent(EvenID.OnGemChange);
    }

    public void SubGem(int gemNumber)
    {
        // The total is not compared with gemNumber, so subtracting more than the balance leaves
        // Gem_Count negative.
        Gem_Count -= gemNumber;
        PlayerPrefs.SetInt("GEM_COUNT", Gem_Count);
        this.PostEvent(EvenID.OnGemChange);
    }

    public void AddMission(int missionNumber)
    {
        Mission_Complete += missionNumber;
        PlayerPrefs.SetInt("MISSION_COUNT", Mission_Complete);
        ManageUI.Instance.DisplayGetMissionPointPanel(missionNumber);
        this.PostEvent(EvenID.OnMissionPointChange);
    }

    public void SubMission(int missionNumber)
    {
        Mission_Complete -= missionNumber;
        PlayerPrefs.SetInt("MISSION_COUNT", Mission_Complete);
        this.PostEvent(EvenID.OnMissionPointChange);
    }
}
