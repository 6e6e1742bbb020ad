/*
 * Drives the invite-friends panel, which lists Facebook invitable friends in pages of up to 25 and
 * unlocks gift buttons by the saved invite count. On enable it sets the four gift buttons from
 * INVITED_FRIEND and the GIFT_* PlayerPrefs, subscribes FetchFBData to
 * InviteFriendEventDispatcher, fires it at once and loads the row prefab. FetchFBData requests the
 * first page or the page after the cursor in nextPage. It fills a pool of reused FriendItem rows
 * and downloads each picture in a coroutine. GetEventInvitedFriend grants a tier's gems once, and
 * an invite event registered in Start re-evaluates which buttons are enabled.
 */
using Facebook.Unity;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendManager : MonoBehaviour
{
    /// <summary>
    /// Row pool of 25 slots, instantiated lazily on first use and reused for later pages.
    /// </summary>
    private FriendItem[] _item;
    public List<FriendItem> arrayFL = new List<FriendItem>();

    private Object _itemF;
    private GameObject _tempItem;

    /// <summary>
    /// Paging cursor: null or empty means the next fetch requests the first page; otherwise it
    /// holds the "after" cursor of the last full page.
    /// </summary>
    private string nextPage;
    public Sprite pictureProf;

    public Transform _grid;

    /// <summary>
    /// Four gift buttons in tier order; each button's third child is the marker shown once that
    /// tier is claimed.
    /// </summary>
    public Button[] InviteGift;

    /// <summary>
    /// Set true after a first-page request succeeds and only read by the log in FetchFBData.
    /// </summary>
    private bool fetchFBDataSuccess;
    private void Awake()
    {
        _item = new FriendItem[25];
    }

    private void Start()
    {
        // Re-evaluates the gift buttons whenever an invite succeeds, without waiting for the next
        // enable.
        this.RegisterListener(EvenID.OnUserInvitedFriendSuccessfully, (sender, param) =>
        {
            OnInvitedFriendChange();
        });
    }

    private void OnEnable()
    {
        // Tiers are cumulative and checked from the highest down: 80 or more enables all four
        // buttons, 40 enables three, 20 two, 10 one and below 10 none. For example, 25 invites
        // enables buttons 0 and 1.
        if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 80)
        {
            Debug.Log("abc");
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = true;
            InviteGift[2].interactable = true;
            InviteGift[3].interactable = true;
        }
        else if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 40)
        {
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = true;
            InviteGift[2].interactable = true;
            InviteGift[3].interactable = false;
        }
        else if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 20)
        {
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = true;
            InviteGift[2].interactable = false;
            InviteGift[3].interactable = false;
        }
        else if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 10)
        {
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = false;
            InviteGift[2].interactable = false;
            InviteGift[3].interactable = false;
        }
        else
        {
            InviteGift[0].interactable = false;
            InviteGift[1].interactable = false;
            InviteGift[2].interactable = false;
            InviteGift[3].interactable = false;
        }
        // Claimed flags only switch the marker on here; a flag of 0 leaves the marker in whatever
        // state it already had.
        if (PlayerPrefs.GetInt("GIFT_10") == 1)
        {
            InviteGift[0].transform.GetChild(2).gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("GIFT_20") == 1)
        {
            InviteGift[1].transform.GetChild(2).gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("GIFT_30") == 1)
        {
            InviteGift[2].transform.GetChild(2).gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("GIFT_40") == 1)
        {
            InviteGift[3].transform.GetChild(2).gameObject.SetActive(true);
        }
        // OnDisable removes this handler, so each enable holds one subscription, and firing right
        // away fetches a page on every enable.
        InviteFriendEventDispatcher.OnReceived += FetchFBData;
        InviteFriendEventDispatcher.OnReceivedAction();
        // Loaded once and reused for every row.
        if (_itemF == null)
        {
            Debug.Log("Load item friend list");
            _itemF = Resources.Load("Prefabs/InviteFriend/ItemInviteFriend");
        }
    }

    private void OnDisable()
    {
        InviteFriendEventDispatcher.OnReceived -= FetchFBData;
    }

    private void FetchFBData()
    {
        Debug.Log("fetch data" + fetchFBDataSuccess);
        if (FB.IsLoggedIn)
        {
            // Logs every permission granted to the current token.
            foreach (string item in AccessToken.CurrentAccessToken.Permissions)
            {
                Debug.Log("permission" + item);
            }
            // Each call advances one page: the first call requests the opening page and later
            // calls follow nextPage. After a short page the cursor is cleared, so the next call
            // starts over from the first page.
            if (nextPage == null || nextPage.Equals(string.Empty))
            {
                FB.API("me/invitable_friends?fields=name,picture", HttpMethod.GET, result =>
                {
                    if (result.Error == null)
                    {
                        fetchFBDataSuccess = true;
                        var jsonData = JSON.Parse(result.RawResult);
                        Debug.Log("result" + result.RawResult);
                        int length = jsonData["data"].Count;
                        // A full page of 25 means more may follow, so its "after" cursor is kept.
                        // With 18 entries, nextPage becomes empty and paging ends.
                        if (length == 25)
                        {
                            nextPage = jsonData["paging"]["cursors"]["after"].Value;
                        }
                        else
                        {
                            nextPage = string.Empty;
                        }
                        int i = 0;
                        JSONArray list = jsonData["data"].AsArray;
                        foreach (JSONNode child in list.Childs)
                        {
                            // Reuses the row at slot i and creates it under _grid only the first
                            // time; the localScale reset keeps the new row at unit scale after
                            // reparenting.
                            if (_item[i] == null)
                            {
                                Debug.Log("tao moi item");
                                _tempItem = Instantiate(_itemF) as GameObject;
                                _tempItem.transform.SetParent(_grid);
                                _tempItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                _item[i] = _tempItem.GetComponent<FriendItem>();
                            }
                            // Re-activates rows that an earlier short page hid.
                            _item[i].gameObject.SetActive(true);
                            string name = child["name"].Value;
                            string url = child["picture"]["data"]["url"].Value;
                            string id = child["id"].Value;
                            _item[i].ResetData();
                            _item[i].SetName(name);
                            _item[i].SetId(id);
                            // Each picture downloads in its own coroutine on this manager, so the
                            // row's text is set now and its avatar only when that download
                            // finishes.
                            StartCoroutine(LoadPictureProcess(_item[i], url, pictureProf));
                            i++;
                        }
                    }
                });
            }
            else if (nextPage != null && nextPage != string.Empty)
            {
                // Follows the stored cursor with an explicit limit of 25, so a full page again
                // matches the length check below.
                FB.API("me/invitable_friends?fields=name,picture&limit=25&after=" + nextPage, HttpMethod.GET, result =>
                {
                    if (result.Error == null)
                    {
                        var jsonData = JSON.Parse(result.RawResult);
                        Debug.Log("result" + result.RawResult);
                        int length = jsonData["data"].Count;
                        if (length == 25)
                        {
                            nextPage = jsonData["paging"]["cursors"]["after"].Value;
                        }
                        else
                        {
                            nextPage = string.Empty;
                        }
                        Debug.Log("so friend: " + length);
                        int i = 0;
                        JSONArray list = jsonData["data"].AsArray;
                        foreach (JSONNode child in list.Childs)
                        {
                            if (_item[i] == null)
                            {
                                Debug.Log("tao moi item 2");
                                _tempItem = Instantiate(_itemF) as GameObject;
                                _tempItem.transform.SetParent(_grid);
                                _tempItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                _item[i] = _tempItem.GetComponent<FriendItem>();
                            }
                            _item[i].gameObject.SetActive(true);
                            string name = child["name"].Value;
                            string url = child["picture"]["data"]["url"].Value;
                            string id = child["id"].Value;
                            _item[i].ResetData();
                            _item[i].SetName(name);
                            _item[i].SetId(id);
                            StartCoroutine(LoadPictureProcess(_item[i], url, pictureProf));
                            i++;
                        }
                        // Rows past a short page are hidden, so no earlier friend stays listed.
                        for (; i < _item.Length; i++)
                            if (_item[i] != null)
                                _item[i].gameObject.SetActive(false);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Downloads a friend's picture and assigns it once the download succeeds. The sprite always
    /// uses a fixed 49 by 50 rect from the texture origin.
    /// </summary>
    private IEnumerator LoadPictureProcess(FriendItem item, string url, Sprite spritePic)
    {
        var imageData = new WWW(url);
        yield return imageData;
        if (string.IsNullOrEmpty(imageData.error))
        {
            // Assigning the parameter changes only the local copy; the pictureProf field passed in
            // by the caller keeps its value.
            spritePic = Sprite.Create(imageData.texture, new Rect(0, 0, 49, 50), Vector2.zero);

            item.SetAvatar(spritePic);
        }
    }

    /// <summary>
    /// Closes the panel by moving its first child 1000 units right, clearing the hideInvite
    /// animator flag and deactivating this object. It then shows ManageUI's scroll view and button
    /// panel again. Deactivating runs OnDisable, which unsubscribes FetchFBData.
    /// </summary>
    public void eventInviteFriendAnimation()
    {
        gameObject.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 0);
        gameObject.GetComponent<Animator>().SetBool("hideInvite", false);
        gameObject.SetActive(false);
        ManageUI.Instance._scrollRect.SetActive(true);
        ManageUI.Instance._panelButtonBtn.SetActive(true);
    }
    /// <summary>
    /// Grants a gift tier once: gem must be exactly 100, 200, 300 or 400, matching the flags
    /// GIFT_10 to GIFT_40, and a repeated or unmatched value does nothing. The flag is saved, then
    /// the new total is stored in GEM_COUNT and announced with OnGemChange. For example, gem = 200
    /// with GIFT_20 at 0 sets the flag to 1, raises Gem_Count by 200 and shows button 1's claimed
    /// marker.
    /// </summary>
    public void GetEventInvitedFriend(int gem)
    {
        if (gem == 100 && PlayerPrefs.GetInt("GIFT_10") == 0)
        {
            PlayerPrefs.SetInt("GIFT_10", 1);
            InitScript.Gem_Count += gem;
            PlayerPrefs.SetInt("GEM_COUNT", InitScript.Gem_Count);
            this.PostEvent(EvenID.OnGemChange);
            InviteGift[0].transform.GetChild(2).gameObject.SetActive(true);
        }
        else if (gem == 200 && PlayerPrefs.GetInt("GIFT_20") == 0)
        {
            PlayerPrefs.SetInt("GIFT_20", 1);
            InitScript.Gem_Count += gem;
            PlayerPrefs.SetInt("GEM_COUNT", InitScript.Gem_Count);
            this.PostEvent(EvenID.OnGemChange);
            InviteGift[1].transform.GetChild(2).gameObject.SetActive(true);
        }
        else if (gem == 300 && PlayerPrefs.GetInt("GIFT_30") == 0)
        {
            PlayerPrefs.SetInt("GIFT_30", 1);
            InitScript.Gem_Count += gem;
            PlayerPrefs.SetInt("GEM_COUNT", InitScript.Gem_Count);
            this.PostEvent(EvenID.OnGemChange);
            InviteGift[2].transform.GetChild(2).gameObject.SetActive(true);
        }
        else if (gem == 400 && PlayerPrefs.GetInt("GIFT_40") == 0)
        {
            PlayerPrefs.SetInt("GIFT_40", 1);
            InitScript.Gem_Count += gem;
            PlayerPrefs.SetInt("GEM_COUNT", InitScript.Gem_Count);
            this.PostEvent(EvenID.OnGemChange);
            InviteGift[3].transform.GetChild(2).gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Uses the same tier thresholds as OnEnable, rerun when the invite event arrives, and leaves
    /// the claimed markers untouched.
    /// </summary>
    private void OnInvitedFriendChange()
    {
        if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 80)
        {
            Debug.Log("abc");
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = true;
            InviteGift[2].interactable = true;
            InviteGift[3].interactable = true;
        }
        else if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 40)
        {
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = true;
            InviteGift[2].interactable = true;
            InviteGift[3].interactable = false;
        }
        else if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 20)
        {
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = true;
            InviteGift[2].interactable = false;
            InviteGift[3].interactable = false;
        }
        else if (PlayerPrefs.GetInt("INVITED_FRIEND") >= 10)
        {
            InviteGift[0].interactable = true;
            InviteGift[1].interactable = false;
            InviteGift[2].interactable = false;
            InviteGift[3].interactable = false;
        }
        else
        {
            InviteGift[0].interactable = false;
            InviteGift[1].interactable = false;
            InviteGift[2].interactable = false;
            InviteGift[3].interactable = false;
        }

    }

   
}
