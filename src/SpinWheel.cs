/*
 * Runs a prize wheel. StartSpinWheel picks a weighted prize index and a number of full turns, then
 * SpinTheWheel animates the wheel's z rotation along a randomly chosen curve until it stops on
 * that prize. During the spin several buttons stop receiving clicks and the prize icons are kept
 * upright. At the end the prize is awarded as gems. The shared Main.Instance.spinning flag blocks
 * a second spin while one runs. The first instance persists across scenes and later copies destroy
 * themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinWheel : MonoBehaviour
{
    public static SpinWheel Instance;

    public Rigidbody2D _arrow;
    public Button _closeInboxBtn;
    public Button _shopDiamondBtn;
    public Button _dailyGiftBtn;
    public Button _friendGiftBtn;
    public Button _sendGiftBtn;
    public Button _openTreasure;
    public GameObject[] _prizeIcon;

    public List<int> prize;
    public List<AnimationCurve> animationCurves;
    private float anglePerItem;
    private int randomTime;
    private int itemNumber;

    private void Awake()
    {
        // Singleton pattern
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        Main.Instance.spinning = false;
        // This is integer division: 12 prizes give 30 degrees, 7 give 51. An empty list throws
        // DivideByZeroException.
        anglePerItem = 360 / prize.Count;
    }

    private void OnEnable()
    {
        for (int i = 0; i < _prizeIcon.Length; i++)
        {
            _prizeIcon[i].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    public void StartSpinWheel()
    {
        if (!Main.Instance.spinning)
        {
            // The integer overload excludes its max, so the wheel makes 13 or 14 full turns.
            randomTime = Random.Range(13, 15);
            itemNumber = RandomPrize();
            // The target lands at the middle of the chosen slot. For example, 13 turns, item 2 and
            // 30 degrees give 4680 + 60 - 15 = 4725.
            float maxAngle = 360 * randomTime + (itemNumber * anglePerItem - anglePerItem / 2);

            StartCoroutine(SpinTheWheel(2.5f * randomTime, maxAngle));
        }

    }

    private int RandomPrize()
    {
        int prizeIndex = 0;
        // The integer overload returns 1 to 99. Indexes 0, 1, 2, 5, 7, 8, 9 and 10 get ten values
        // each, 3, 4 and 11 get five each, and 6 gets 96 to 99.
        int rand = Random.Range(1, 100);
        if (1 <= rand && rand <= 10)
        {
            prizeIndex = 0;
        }
        else if (10 < rand && rand <= 20)
        {
            prizeIndex = 1;
        }
        else if (20 < rand && rand <= 30)
        {
            prizeIndex = 2;
        }
        else if (30 < rand && rand <= 40)
        {
            prizeIndex = 5;
        }
        else if (40 < rand && rand <= 50)
        {
            prizeIndex = 7;
        }
        else if (50 < rand && rand <= 60)
        {
            prizeIndex = 8;
        }
        else if (60 < rand && rand <= 70)
        {
            prizeIndex = 9;
        }
        else if (70 < rand && rand <= 80)
        {
            prizeIndex = 10;
        }
        else if (80 < rand && rand <= 85)
        {
            prizeIndex = 3;
        }
        else if (85 < rand && rand <= 90)
        {
            prizeIndex = 4;
        }
        else if (90 < rand && rand <= 95)
        {
            prizeIndex = 11;
        }
        else if (95 < rand && rand <= 100)
        {
            prizeIndex = 6;
        }

        return prizeIndex;
    }

    private IEnumerator SpinTheWheel(float time, float maxAngle)
    {
        Main.Instance.spinning = true;

        _closeInboxBtn.image.raycastTarget = false;
        _shopDiamondBtn.image.raycastTarget = false;
        _dailyGiftBtn.image.raycastTarget = false;
        _friendGiftBtn.image.raycastTarget = false;
        _sendGiftBtn.image.raycastTarget = false;
        _openTreasure.image.raycastTarget = false;

        // The arrow is handed to physics only during the spin and is made kinematic again once the
        // wheel stops.
        _arrow.isKinematic = false;

        float timer = 0;
        float startAngle = transform.eulerAngles.z;
        // Subtracting the current angle makes the final absolute rotation equal the requested
        // target wherever the wheel started.
        maxAngle = maxAngle - startAngle;

        int animationCurveNumber = Random.Range(0, animationCurves.Count);
        Debug.Log("Animation Curve No. : " + animationCurveNumber);

        while (timer < time)
        {
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);

            for (int i = 0; i < _prizeIcon.Length; i++)
            {
                // Resetting each icon's world rotation every frame cancels the wheel's turn, so
                // the icons stay upright.
                _prizeIcon[i].transform.rotation = Quaternion.identity;
            }

            // The extra 0.05 per frame makes the spin end sooner than time seconds, and how much
            // sooner depends on the frame rate.
            timer += Time.deltaTime + 0.05f;

            yield return 0;
        }

        // The loop can exit before the curve reaches 1, so the exact final angle is set here.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);

        Main.Instance.spinning = false;
        _arrow.isKinematic = true;
        Debug.Log("Prize: " + prize[itemNumber]);

        InitScript.Instance.AddGem(prize[itemNumber]);

        _closeInboxBtn.image.raycastTarget = true;
        _shopDiamondBtn.image.raycastTarget = true;
        _dailyGiftBtn.image.raycastTarget = true;
        _friendGiftBtn.image.raycastTarget = true;
        _sendGiftBtn.image.raycastTarget = true;
        _openTreasure.image.raycastTarget = true;
    }
}
