/*
 * Switches an inbox between three panels (daily gift, friend gift and send gift) with DOTween. The
 * panel on screen slides left to x -1000 while the chosen one slides in from x 1000 to 0, each
 * over 0.5 seconds. Three flags record which panel is showing, and tween completion callbacks set
 * them again. Panels that are off screen wait at x 1000, inactive, and each button's child image
 * swaps between a selected and an unselected sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InboxManager : MonoBehaviour {

	public Button dailyGiftBtn;
	public Sprite[] _dailyGiftBtnState;
	public Button friendGiftBtn;
	public Sprite[] _friendGiftBtnState;
	public Button sendGiftBtn;
	public Sprite[] _sendGiftBtnState;

	public GameObject friendGiftPanel;
	public GameObject sendGiftPanel;
	public GameObject dailyGiftPanel;

	/// <summary>
	/// Each flag is true when that panel is hidden and may be opened. While a panel rests on
	/// screen, exactly one flag is false. During a slide all three are false, so every button is
	/// ignored until the incoming tween's OnComplete sets them again.
	/// </summary>
	bool OpenDailyGift = false;
	bool OpenFriendsGift = true;
	bool OpenSendGift = true;

	void OnEnable()
	{
		OpenDailyGift = false;
		OpenFriendsGift = true;
		OpenSendGift = true;

		// Sprite index 0 marks the selected tab and index 1 an unselected one.
		dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [0];
		friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [1];
		sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [1];

		dailyGiftPanel.SetActive (true);
		// The daily panel starts centred at x 0. The other two are parked off screen at x 1000 and
		// deactivated, ready to slide in from the right.
		dailyGiftPanel.transform.localPosition = new Vector3 (0, dailyGiftPanel.transform.localPosition.y, dailyGiftPanel.transform.localPosition.z);

		friendGiftPanel.transform.localPosition = new Vector3 (1000f, friendGiftPanel.transform.localPosition.y, friendGiftPanel.transform.localPosition.z);
		friendGiftPanel.SetActive (false);

		sendGiftPanel.transform.localPosition = new Vector3 (1000f, sendGiftPanel.transform.localPosition.y, sendGiftPanel.transform.localPosition.z);
		sendGiftPanel.SetActive (false);
	}

	public void OpenFriendGiftPanel()
	{
		// The first branch runs while the daily panel is showing and the second while the send
		// panel is showing. Any other state, including a slide in progress or the friend panel
		// already showing, does nothing.
		if (OpenDailyGift == false && OpenFriendsGift == true && OpenSendGift == true) {
			SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
			OpenDailyGift = false;
			OpenFriendsGift = false;
			OpenSendGift = false;
			dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [1];
			friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [0];
			sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [1];

			// The outgoing panel's completion moves it back to x 1000 and hides it. Only the
			// incoming panel's completion reopens the buttons.
			dailyGiftPanel.transform.DOLocalMoveX (-1000, 0.5f).OnComplete (ResetDailyGiftPanel);
			friendGiftPanel.SetActive (true);
			friendGiftPanel.transform.DOLocalMoveX (0, 0.5f).OnComplete (CheckOpenFriendsGift);
		}
		else if (OpenDailyGift == true && OpenFriendsGift == true && OpenSendGift == false)
		{
			SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
			OpenDailyGift = false;
			OpenFriendsGift = false;
			OpenSendGift = false;
			dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [1];
			friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [0];
			sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [1];

			sendGiftPanel.transform.DOLocalMoveX (-1000, 0.5f).OnComplete (ResetSendGiftPanel);
			friendGiftPanel.SetActive (true);
			friendGiftPanel.transform.DOLocalMoveX (0, 0.5f).OnComplete (CheckOpenFriendsGift);
		}
	}

	public void OpenDailyGiftPanel()
	{
		// The first branch opens daily from the friend panel and the second opens it from the send
		// panel.
		if (OpenDailyGift == true && OpenFriendsGift == false && OpenSendGift == true) {
			SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
			OpenDailyGift = false;
			OpenFriendsGift = false;
			OpenSendGift = false;
			dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [0];
			friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [1];
			sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [1];

			friendGiftPanel.transform.DOLocalMoveX (-1000, 0.5f).OnComplete (ResetFriendGiftPanel);
			dailyGiftPanel.SetActive (true);
			dailyGiftPanel.transform.DOLocalMoveX (0, 0.5f).OnComplete (CheckOpenDailyGift);

		}
		else if (OpenDailyGift == true && OpenFriendsGift == true && OpenSendGift == false)
		{
			SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
			OpenDailyGift = false;
			OpenFriendsGift = false;
			OpenSendGift = false;
			dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [0];
			friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [1];
			sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [1];

			sendGiftPanel.transform.DOLocalMoveX (-1000, 0.5f).OnComplete (ResetSendGiftPanel);
			dailyGiftPanel.SetActive (true);
			dailyGiftPanel.transform.DOLocalMoveX (0, 0.5f).OnComplete (CheckOpenDailyGift);
		}
	}

	public void OpenSendGiftPanel()
	{
		// The first branch opens send from the daily panel and the second opens it from the friend
		// panel.
		if (OpenDailyGift == false && OpenFriendsGift == true && OpenSendGift == true) {
			SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
			OpenDailyGift = false;
			OpenFriendsGift = false;
			OpenSendGift = false;
			dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [1];
			friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [1];
			sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [0];

			dailyGiftPanel.transform.DOLocalMoveX (-1000, 0.5f).OnComplete (ResetDailyGiftPanel);
			sendGiftPanel.SetActive (true);
			sendGiftPanel.transform.DOLocalMoveX (0, 0.5f).OnComplete (CheckOpenSendGift);
		}
		else if (OpenDailyGift == true && OpenFriendsGift == false && OpenSendGift == true)
		{
			SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
			OpenDailyGift = false;
			OpenFriendsGift = false;
			OpenSendGift = false;
			dailyGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _dailyGiftBtnState [1];
			friendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _friendGiftBtnState [1];
			sendGiftBtn.transform.GetChild (0).GetComponent<Image> ().sprite = _sendGiftBtnState [0];

			friendGiftPanel.transform.DOLocalMoveX (-1000, 0.5f).OnComplete (ResetFriendGiftPanel);
			sendGiftPanel.SetActive (true);
			sendGiftPanel.transform.DOLocalMoveX (0, 0.5f).OnComplete (CheckOpenSendGift);
		}
	}

	/// <summary>
	/// Each completion callback sets the flags for the panel that is now on screen: its own flag
	/// false and the other two true.
	/// </summary>
	void CheckOpenSendGift()
	{
		OpenDailyGift = true;
		OpenFriendsGift = true;
		OpenSendGift = false;
	}

	void CheckOpenDailyGift()
	{
		OpenDailyGift = false;
		OpenFriendsGift = true;
		OpenSendGift = true;
	}

	void CheckOpenFriendsGift()
	{
		OpenDailyGift = true;
		OpenFriendsGift = false;
		OpenSendGift = true;
	}

	/// <summary>
	/// Each reset parks a panel at x 1000, so the next slide into view always starts from the
	/// right.
	/// </summary>
	void ResetFriendGiftPanel()
	{
		friendGiftPanel.transform.localPosition = new Vector3 (1000, friendGiftPanel.transform.localPosition.y, friendGiftPanel.transform.localPosition.z);
		friendGiftPanel.SetActive (false);
	}
	void ResetSendGiftPanel()
	{
		Debug.Log ("abc");
		sendGiftPanel.transform.localPosition = new Vector3 (1000, sendGiftPanel.transform.localPosition.y, sendGiftPanel.transform.localPosition.z);
		sendGiftPanel.SetActive (false);
	}
	void ResetDailyGiftPanel()
	{
		dailyGiftPanel.transform.localPosition = new Vector3 (1000, dailyGiftPanel.transform.localPosition.y, dailyGiftPanel.transform.localPosition.z);
		dailyGiftPanel.SetActive (false);
	}

	/// <summary>
	/// Puts the inbox's first child back at anchored x 1000 and clears the hideInbox animator flag.
	/// It then hides the inbox and shows ManageUI's scroll view and button panel again.
	/// </summary>
	public void eventInboxAnimation()
	{
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		gameObject.GetComponent<Animator> ().SetBool ("hideInbox", false);
		gameObject.SetActive (false);
		ManageUI.Instance._scrollRect.SetActive (true);
		ManageUI.Instance._panelButtonBtn.SetActive (true);
	}
}
