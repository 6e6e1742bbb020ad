/*
 * Endlessly fades an Image's alpha to a random level and back while enabled, and kills the tween
 * when disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarEffect : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<Image>().DOFade(Random.Range(0.1f, 0.4f), Random.Range(0.25f, 0.75f)).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        GetComponent<Image>().DOKill();
    }
}
