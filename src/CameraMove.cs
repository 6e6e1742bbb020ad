/*
 * Camera mover kept as a single instance across scene loads; its methods tween the local Y
 * position with DOTween to follow the candy or return.
 */
using UnityEngine;
using DG.Tweening;

public class CameraMove : MonoBehaviour 
{

    public static CameraMove Instance;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void FollowCandy()
    {
        transform.DOLocalMoveY(1f, 0.5f);
    }

    public void ResetCamera()
    {
        transform.DOLocalMoveY(0, 0.1f);
    }
}
