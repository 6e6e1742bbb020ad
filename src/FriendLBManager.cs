/*
 * Fills the friend leaderboard panel from Facebook scores. Each enable subscribes GetListScore to
 * FriendLBEventDispatcher and fires it at once, so the list refreshes immediately and on any later
 * dispatch. When logged in, GetListScore submits the saved best score and fills up to 25 reused
 * rows from the app's score list. It then fills the "me" row from the player's own scores. When
 * not logged in, it hands login to FBController.
 */
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class FriendLBManager : MonoBehaviour
{
    public static FriendLBManager Instance;

    public Transform _grid;

    public Text _meNameText;
    public Text _meScoreText;

    public Image _myProAvatar;

    /// <summary>
    /// Prefab loaded from Resources on the first enable and reused for every row.
    /// </summary>
    private UnityEngine.Object _itemLB;
    private GameObject _tempItem;

    /// <summary>
    /// Row pool whose slots are created lazily and kept across refreshes, so at most 25 friends are
    /// shown.
    /// </summary>
    private FriendLBItem[] _item = new FriendLBItem[25];

    private void Awake()
    {
        // Keeps a single Instance. A second copy destroys its own game object and stops.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
    }

    private void OnEnable()
    {
        if (_itemLB == null)
        {
            Debug.Log("Load item leaderboard");
            _itemLB = Resources.Load("Prefabs/LeaderBoard/Friend/FriendLBItem");
        }
        
        Debug.Log("fb is logged" + FB.IsLoggedIn);
        // OnDisable removes this handler, so each enable leaves one subscription and each dispatch
        // triggers one refresh.
        FriendLBEventDispatcher.OnReceived += GetListScore;
        FriendLBEventDispatcher.OnReceivedAction();
    }

    public void OnDisable()
    {
        FriendLBEventDispatcher.OnReceived -= GetListScore;
    }

    public void GetListScore()
    {
        Debug.Log("get fb list score");
        Debug.Log("fb is logged" + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            FBController.SubmitScore(PlayerPrefs.GetInt("BEST_SCORE"));

            // The callback runs later, and on an error it leaves the rows as they were.
            FB.API(FB.AppId + "/scores", HttpMethod.GET, result =>
            {
                Debug.Log(result.RawResult);
                if (result.Error != null) return;
                var jsonData = JSON.Parse(result.RawResult);
                int i = 0;
                JSONArray list = jsonData["data"].AsArray;
                foreach (JSONNode child in list.Childs)
                {
                    // Stops at the pool size, so with 30 entries only the first 25 are shown.
                    if (i == _item.Length) break;
                    if (_item[i] == null)
                    {
                        _tempItem = Instantiate(_itemLB) as GameObject;
                        _tempItem.transform.SetParent(_grid);
                        _tempItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                        _item[i] = _tempItem.GetComponent<FriendLBItem>();
                    }
                    string name = child["user"]["name"].Value;
                    string score = child["score"].Value;
                    string id = child["user"]["id"].Value;

                    _item[i].ResetData();
                    // Position i picks the background, while the label shows i + 1, so the fourth
                    // entry (i = 3) shows rank 4 with the rank text visible.
                    _item[i].SetUpDisplay(i);
                    _item[i].SetData(name, score, (i + 1).ToString());
                    _item[i].SetAvatar(id);
                    i++;
                }
                Debug.Log("Set diem facebook cho me");
                // Nested so the own-score lookup starts only after the list request succeeded;
                // only an entry whose user id equals FBController.UserId updates the "me" row.
                FB.API("/me/scores", HttpMethod.GET, result1 =>
                {
                    var jsonData1 = JSON.Parse(result1.RawResult);
                    JSONArray list1 = jsonData1["data"].AsArray;
                    foreach (JSONNode child in list1.Childs)
                    {
                        string name = child["user"]["name"].Value;
                        string score = child["score"].Value;
                        string id = child["user"]["id"].Value;

                        if (id == FBController.UserId)
                        {
                            _meNameText.text = name;
                            _meScoreText.text = score;
                            StartCoroutine(FBController.LoadPictureEnumeratorByID(FBController.UserId, _myProAvatar));
                        }
                    }
                });
            });
        }
        else if (!FB.IsLoggedIn)
        {
            FBController.FBLoginReadByFriendLB();
        }
    }
}
