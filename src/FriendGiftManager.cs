/*
 * Lists incoming friend requests as rows in a grid, through one instance kept across scene loads.
 * Each enable hides the existing rows and clears isCheckRequest, so LateUpdate asks FBController
 * for the requests once per enable after login. ReceivedRequest then fills rows, reusing pooled
 * ones, and ReSortList shifts row data up when a row is taken out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using Facebook.Unity;

public class FriendGiftManager : MonoBehaviour {
	public static FriendGiftManager Instance;

	Object _itemF;
	GameObject _tempItem;
	public Transform _grid;
	public GameObject _itemPrefabs;
	public Text messWarning;

	GameObject _tempObject;
	List<FriendGiftItem> _myItems = new List<FriendGiftItem> ();
	bool isCheckRequest = false;

	/// <summary>
	/// A second copy destroys its own object, so Instance keeps pointing at the first copy created.
	/// </summary>
	void Awake()
	{
		if(Instance!=null && Instance!=this)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
		_myItems = new List<FriendGiftItem> ();

	}

	void OnEnable()
	{
		messWarning.gameObject.SetActive (false);
		// The warning shows only while ManageUI reports no new gift, and Update repeats this check
		// every frame.
		if (ManageUI.Instance.haveNewGift == true)
		{
			messWarning.gameObject.SetActive (false);
		}
		else
			messWarning.gameObject.SetActive (true);

		isCheckRequest = false;
		if (!FB.IsLoggedIn) {
			FBController.FBLoginRead ();
		}
		foreach (var _item in _myItems) {
			_item.gameObject.SetActive (false);
		}
	}

	void Update()
	{
		if (ManageUI.Instance.haveNewGift == true)
		{
			messWarning.gameObject.SetActive (false);
		}
		else
			messWarning.gameObject.SetActive (true);
	}

	void LateUpdate()
	{
		// The flag sends the request once per enable, on the first frame a login is seen, rather
		// than every frame.
		if(!isCheckRequest && FB.IsLoggedIn)
		{
			isCheckRequest = true;
			FBController.GetMyRequest ();
		}

		//test
		if(Input.GetKeyDown(KeyCode.T))
		{
			Debug.Log ("test data message");
			FBController.GetMyRequest_TEST ();
		}
		if(Input.GetKeyDown(KeyCode.Y))
		{
			Debug.Log ("test data face message");
			FBController.GetMyRequest_TEST2 ();
		}

	}

	public void ReceivedRequest(FBMessage [] data)
	{
		for (int i = 0; i < data.Length; i++) {
			// Rows beyond the pool are instantiated and kept, and pooled rows are reactivated.
			// With 3 pooled rows and 5 messages, 2 rows are created; with 5 pooled rows and 2
			// messages, the loop below hides the last three.
			if (i >= _myItems.Count) {
				_tempObject = Instantiate (_itemPrefabs) as GameObject;
				_tempObject.transform.SetParent (_grid);
				_tempObject.transform.localScale = Vector3.one;
				_tempObject.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
				_myItems.Add(_tempObject.GetComponent<FriendGiftItem> ());
			} else {
				_myItems [i].gameObject.SetActive (true);
			}

			_myItems [i].SetDataRequest (i,data[i]);
		}

		for (int i = data.Length; i < _myItems.Count; i++) {
			_myItems [i].gameObject.SetActive (false);
		}
	}
	public void ReSortList(int mySTT)
	{
		// Each row from mySTT on takes the data of the row after it. Removing row 1 of 4 moves
		// rows 2 and 3 up one place, and the last row, now a duplicate, is hidden and dropped from
		// the list.
		for (int i = mySTT; i < _myItems.Count-1; i++) {
			if(i+1<_myItems.Count)
				_myItems [i].SetDataRequest (i,_myItems [i+1].myInfor);
		}
		_myItems [_myItems.Count - 1].gameObject.SetActive (false);
		_myItems.Remove (_myItems [_myItems.Count - 1]);
		if (_myItems.Count == 0) {
			ManageUI.Instance.haveNewGift = false;
		}
	}
}
