/*
 * One row of the send-gift list: it shows a friend's avatar and name and a send button that stays
 * disabled until the next calendar day after a gift. The next allowed date is kept in PlayerPrefs
 * under a key built from the friend id, stored as year;month;day. getTimeFriendGift reads that
 * date back, and LateUpdate re-checks it every frame. SendGift posts a Facebook app request and
 * writes the date on success.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class SendGiftItem : MonoBehaviour {
	public static string objectId = "YOUR_OG_OBJECT_ID";
	public Sprite defaultAvat;
	public Image pictureProf;
	public Text nameProf;

	public Button sendGift;
	public Sprite[] sendGiftBtnState;

	public DateTime _myTime;
	public DateTime _myTimeForGift;
	public bool canSend = true;

	public string[] idFriend = new string[1];

	void OnEnable()
	{
		_myTime = DateTime.Now;
		_myTimeForGift = getTimeFriendGift ();

		if (canSend) {
			sendGift.image.sprite = sendGiftBtnState [0];
		} else if (!canSend) {
			sendGift.image.sprite = sendGiftBtnState [1];
		}
	}

	void LateUpdate()
	{
		_myTime = DateTime.Now;
		_myTimeForGift = getTimeFriendGift ();

		// A missing date comes back as MinValue and counts as allowed. Otherwise sending reopens
		// once now is later than the stored date at midnight, and the shared checkSendGift flag
		// returns to 0.
		if (_myTimeForGift == DateTime.MinValue || _myTime.CompareTo (_myTimeForGift) > 0) {
			canSend = true;
			PlayerPrefs.SetInt ("checkSendGift", 0);
		}

		if (canSend) {
			sendGift.image.sprite = sendGiftBtnState [0];
			sendGift.interactable = true;
		} else if (!canSend) {
			sendGift.image.sprite = sendGiftBtnState [1];
			sendGift.interactable = false;
		}

	}

	public void ResetData()
	{
		pictureProf.sprite = defaultAvat;
		nameProf.text = string.Empty;
		idFriend [0] = string.Empty;
	}

	public void SetAvatar(Sprite pictureProfile)
	{
		pictureProf.sprite = pictureProfile;
	}

	public void SetName(string name)
	{
		nameProf.text = name;
	}

	public void SetId(string id)
	{
		idFriend [0] = id;
		_myTimeForGift = getTimeFriendGift ();
		// The check uses the new id but keeps the _myTime taken in the last OnEnable or
		// LateUpdate.
		if (_myTimeForGift == DateTime.MinValue || _myTime.CompareTo (_myTimeForGift) > 0) {
			canSend = true;
		} else
			canSend = false;
	}

	public void SendGift()
	{
		try
		{
			FB.AppRequest(
				"Send gift to friend!",
				OGActionType.SEND,
				objectId,
				idFriend,
				"Send gift",
				"Send gift to friend",
				delegate(IAppRequestResult result)
				{
					if (result != null && result.Error == null && !result.Cancelled)
					{
						this.canSend = false;
						// A date is recorded only while checkSendGift is unset or 0. Only year,
						// month and day are kept, so a gift sent at 15:00 on the 10th stores the
						// 11th, and the button reopens just after midnight at the start of the
						// 11th.
						if(!PlayerPrefs.HasKey("checkSendGift") || PlayerPrefs.GetInt("checkSendGift")==0)
						{
							PlayerPrefs.SetInt("checkSendGift", 1);
							_myTimeForGift = DateTime.Now;
							_myTimeForGift = _myTimeForGift.AddDays(1);
							PlayerPrefs.SetString ("DAILY_SEND_FRIENDGIFT_TIME" + idFriend [0], _myTimeForGift.Year + ";" + _myTimeForGift.Month + ";" + _myTimeForGift.Day);
						}
					}

				}
			);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	public DateTime getTimeFriendGift()
	{
		// An empty result means no date was stored for this id. A stored entry is parsed as three
		// integers in year, month, day order.
		string _time = PlayerPrefs.GetString ("DAILY_SEND_FRIENDGIFT_TIME" + idFriend [0], string.Empty);

		if (_time.Equals (string.Empty)) {
			return DateTime.MinValue;
		}
			
		string[] time = _time.Split(';');

		return new DateTime(int.Parse (time [0]), int.Parse (time [1]), int.Parse (time [2]));
	}

}
