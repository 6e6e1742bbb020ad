using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Facebook.Unity;

public class LeaderBoardManager : MonoBehaviour
{

    public Button _globalBtn;
    public Sprite[] _globalBtnState;
    public Button _friendBtn;
    public Sprite[] _friendBtnState;

    public GameObject _globalPanel, _friendPanel;

    private bool openGlobalLB = true;

    /// <summary>
    /// Every open starts on the world board, with its button highlighted and the friends panel
    /// hidden.
    /// </summary>
    void OnEnable()
    {

		Debug.Log(@"fb is logged" + FB.IsLoggedIn);

        openGlobalLB = true;
        _globalPanel.SetActive(true);
        _globalPanel.transform.localPosition = new Vector3 (0, _globalPanel.transform.localPosition.y, _globalPanel.transform.localPosition.z);
        _friendPanel.SetActive(false);
        _friendPanel.transform.localPosition = new Vector3(0, _friendPanel.transform.localPosition.y, _friendPanel.transform.localPosition.z);

        // reset button sprite
        _globalBtn.transform.GetChild(0).GetComponent<Image>().sprite = _globalBtnState[0];
        _friendBtn.transform.GetChild(0).GetComponent<Image>().sprite = _friendBtnState[1];

        // Post high score
        StartCoroutine(HTTPControllerScript.SubmitScore(PlayerPrefs.GetInt("BEST_SCORE")));
    }

    /// <summary>
    /// Open panel Global LB
    /// </summary>
    public void OpenGlobalPanel()
    {
        // Taps are ignored when the world board is already the current one or is entering. The
        // flag flips only when the entering tween completes, not on the tap.
        if (!openGlobalLB && !_globalPanel.activeSelf)
        {
			SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
            // change sprite
            _globalBtn.transform.GetChild(0).GetComponent<Image>().sprite = _globalBtnState[0];
            _friendBtn.transform.GetChild(0).GetComponent<Image>().sprite = _friendBtnState[1];

            // tween Friend LB panel exit
            _friendPanel.transform.DOLocalMoveX(-1000, 0.5f).OnComplete(ResetFriendPanelPos);

            // tween Global LB panel enter
            _globalPanel.SetActive(true);
            _globalPanel.transform.DOLocalMoveX(0, 0.5f).OnComplete(CheckOpenGlobalLB);
        }
    }
    /// <summary>
    /// Open panel Friend LB
    /// </summary>
    public void OpenFriendPanel()
    {
        if (openGlobalLB && !_friendPanel.activeSelf)
        {
			SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
            // change sprite
            _globalBtn.transform.GetChild(0).GetComponent<Image>().sprite = _globalBtnState[1];
            _friendBtn.transform.GetChild(0).GetComponent<Image>().sprite = _friendBtnState[0];

            // tween Global LB panel exit
            _globalPanel.transform.DOLocalMoveX(-1000, 0.5f).OnComplete(ResetGlobalPanelPos);

            // tween Friend LB panel enter
            _friendPanel.SetActive(true);
            _friendPanel.transform.DOLocalMoveX(0, 0.5f).OnComplete(CheckOpenGlobalLB);
        }
    }

    // check state Global or Friend LB
    private void CheckOpenGlobalLB()
    {
        // Toggles the board flag. This assumes each completed entry tween is exactly one switch
        // between boards.
        if (!openGlobalLB)
        {
            openGlobalLB = true;
        }
        else
        {
            openGlobalLB = false;
        }
    }

    // reset panel global LB
    private void ResetGlobalPanelPos()
    {
        _globalPanel.transform.localPosition = new Vector3(1000, _globalPanel.transform.localPosition.y, _globalPanel.transform.localPosition.z);
        _globalPanel.SetActive(false);
    }
    // reset panel friend LB
    private void ResetFriendPanelPos()
    {
        _friendPanel.transform.localPosition = new Vector3(1000, _friendPanel.transform.localPosition.y, _friendPanel.transform.localPosition.z);
        _friendPanel.SetActive(false);
    }


    /// <summary>
    /// Called at the end of the hide animation. It parks the first child off-screen at x 1000,
    /// clears the hide flag so the next open plays from the start, deactivates this object and
    /// restores the main menu scroll view and buttons.
    /// </summary>
    public void eventLeaderBoardAnimation(){
		// reset position
		gameObject.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 0);

		GetComponent<Animator>().SetBool("hideLeaderBoard", false);
		gameObject.SetActive(false);

		ManageUI.Instance._scrollRect.SetActive(true);
		ManageUI.Instance._panelButtonBtn.SetActive(true);
	}
}
