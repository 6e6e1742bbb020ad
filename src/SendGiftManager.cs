/*
 * Fills the send-gift grid with the logged-in player's Facebook friends, one page of up to 25 at a
 * time. Enabling subscribes FetchFBData to SendGiftEventDispatcher and raises the event at once,
 * so each enable fetches a page; disabling unsubscribes. FetchFBData fetches the first page while
 * nextPage is empty and otherwise the page after the stored cursor. Pooled rows are reused, and
 * each row starts its own picture-download coroutine. Without a login it starts FBController's
 * read login instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class SendGiftManager : MonoBehaviour
{
	private SendGiftItem[] _item;
	private UnityEngine.Object _itemSendGiftFriend;
	private GameObject _tempItem;
	public static SendGiftManager Instance { get; private set;}
	private string nextPage;
	public Sprite pictureProf;

	public Transform _grid;

	bool fetchFBDataSuccess = false;

	List<SendGiftItem> arrayFL = new List<SendGiftItem>();

	void Awake()
	{
		Instance = this;
		// The pool holds 25 slots, matching the full-page size checked below.
		_item = new SendGiftItem[25];
	}

	void OnEnable()
	{
		SendGiftEventDispatcher.OnReceived += FetchFBData;
		if(_itemSendGiftFriend == null)
		{
			// The row prefab is loaded from Resources once and kept for later enables.
			_itemSendGiftFriend = Resources.Load("Prefabs/SendGift/SendGiftItem");
		}

		SendGiftEventDispatcher.OnReceivedAction();
	}

	public void OnDisable()
	{
		SendGiftEventDispatcher.OnReceived -= FetchFBData;
	}

	public void FetchFBData()
	{  
		if(FB.IsLoggedIn)
		{
			
			if (nextPage == null || nextPage.Equals(string.Empty))
			{
				FB.API("me/friends?fields=name,picture", HttpMethod.GET, result => {
					fetchFBDataSuccess = true;

					var _dictF = JSON.Parse(result.RawResult);

					int NumberPacket = _dictF["data"].Count;

					// A full page of 25 keeps the after cursor so more friends can follow. A
					// shorter page empties nextPage, which makes the next fetch start again from
					// the first page.
					if(NumberPacket == 25)
						nextPage = _dictF["paging"]["cursors"]["after"].Value;
					else
						nextPage = string.Empty;

					int i = 0;

					var resultData = _dictF["data"].AsArray;

					foreach (JSONNode friend in resultData.Childs)
					{
						// Slots are instantiated on first use and reused afterwards. Because i
						// restarts at 0 for each page, a new page overwrites the rows of the
						// previous one.
						if (_item[i] == null) {
							_tempItem = GameObject.Instantiate (_itemSendGiftFriend) as GameObject;
							_tempItem.transform.SetParent (_grid);
							_tempItem.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
							_item [i] = _tempItem.GetComponent<SendGiftItem> ();
						}
						_item[i].gameObject.SetActive(true);

						var FBName = friend["name"].Value;

						var imageURL = friend["picture"]["data"]["url"].Value;

						var id = friend["id"].Value;

						// SetId runs after canSend is set and recomputes it from the date stored
						// for this friend id.
						_item[i].canSend =true;
						_item[i].SetName(FBName);
						_item[i].SetId(id);
						StartCoroutine(LoadPictureProcess(_item[i],imageURL, pictureProf));
						arrayFL.Add(_item[i]); 
						i++;
					}
				});
			}
			else if (nextPage != null)
			{
				FB.API("me/friends?fields=name,picture&limit=25&after=" + nextPage, HttpMethod.GET, result => {
					fetchFBDataSuccess = true;

					var _dictF = JSON.Parse(result.RawResult);

					int NumberPacket = _dictF["data"].Count;

					if(NumberPacket == 25)
						nextPage = _dictF["paging"]["cursors"]["after"].Value;
					else
						nextPage = string.Empty;

					int i = 0;

					var resultData = _dictF["data"].AsArray;

					foreach (JSONNode friend in resultData.Childs)
					{
						if (_item[i] == null) {
							_tempItem = GameObject.Instantiate (_itemSendGiftFriend) as GameObject;
							_tempItem.transform.SetParent (_grid);
							_tempItem.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
							_item [i] = _tempItem.GetComponent<SendGiftItem> ();
						}
						_item[i].gameObject.SetActive(true);

						var FBName = friend["name"].Value;

						var imageURL = friend["picture"]["data"]["url"].Value;

						var id = friend["id"].Value;

						// Clearing a reused row first means a failed picture download shows the
						// default avatar rather than the previous friend's picture.
						_item[i].ResetData();
						_item[i].canSend =true;
						_item[i].SetName(FBName);
						_item[i].SetId(id);

						StartCoroutine(LoadPictureProcess(_item[i],imageURL, pictureProf));
						arrayFL.Add(_item[i]); 
						i++;
					}
					// Rows past a short page are hidden, so no earlier friend stays listed.
					for (; i < _item.Length; i++)
						if (_item[i] != null)
							_item[i].gameObject.SetActive(false);
				});    
			}
		}
		else
		{
			FBController.FBLoginReadBySendGift ();
		}
	}

	IEnumerator LoadPictureProcess(SendGiftItem item, string url, Sprite spritePic)
	{
		// The coroutine waits for the download. On error the row keeps its current sprite. On
		// success the sprite is cut from a 50 by 50 region at the texture's lower-left corner,
		// with its pivot at that corner.
		WWW image = new WWW(url);

		yield return image;
		if (string.IsNullOrEmpty(image.error))
		{
			spritePic = Sprite.Create(image.texture, new Rect(0, 0, 50, 50), Vector2.zero);

			item.SetAvatar (spritePic);
		}
	}
}
