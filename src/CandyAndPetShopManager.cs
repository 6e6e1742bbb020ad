/*
 * Runs a two-tab shop screen for candies and monsters. The tab buttons swap sprites and panels,
 * and item buttons either start a purchase or mark an owned item as selected. Ownership, selection
 * and prices come from CandyDataManager and MonsterDataManager, keyed by each item GameObject's
 * name, so button names must match those keys. A purchase takes two steps: a BuyOrSelect method
 * stores the item name in itemSelectToBuy and slides a confirm panel in, then an Accept or Cancel
 * method resolves it and slides the panel out. After each change, LoadCandyItem or LoadMonsterItem
 * repaints the entries from the data managers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CandyAndPetShopManager : MonoBehaviour
{
	public GameObject shopMonsterPanel;
	public GameObject shopCandyPanel;
	public Button candyShopBtn;
	/// <summary>
	/// Index 0 is the sprite for the active tab and index 1 for the inactive one; _monsterShopState
	/// uses the same order.
	/// </summary>
	public Sprite[] _candyShopState;
	public Button monsterShopBtn;
	public Sprite[] _monsterShopState;

	/// <summary>
	/// Pages of the monster shop, shown one at a time; NextPanelMonster and PreviousPanelMonster
	/// cycle through them by toggling their active state.
	/// </summary>
	public GameObject[] panelMonster;

	/// <summary>
	/// Item buttons whose names are the keys passed to the data managers. Candy entries use child 0
	/// as the picture and child 1 as the status banner; monster entries use child 1 and child 2.
	/// </summary>
	public GameObject[] _listCandy;
	public GameObject[] _listMonster;

	/// <summary>
	/// Index 0 is the "Select" banner for owned items and index 1 the price banner for items not
	/// yet bought.
	/// </summary>
	public Sprite[] _statusBannerCandy;
	public Sprite[] _statusBannerMonster;

	public GameObject _confirmPanel;
	public GameObject _confirmPanelMonster;

	/// <summary>
	/// Name of the item waiting on a confirm panel, shared by the candy and monster flows. It is
	/// reset to empty after a successful buy or a cancel, and kept when the player lacks funds.
	/// </summary>
	private string itemSelectToBuy = string.Empty;

	void Start ()
	{
		LoadCandyItem ();
		LoadMonsterItem ();
	}

	/// <summary>
	/// Each time the shop is shown it starts on the candy tab, whatever tab was open before.
	/// </summary>
	void OnEnable ()
	{
		candyShopBtn.image.sprite = _candyShopState [0];
		monsterShopBtn.image.sprite = _monsterShopState[1];
		shopCandyPanel.SetActive (true);
		shopMonsterPanel.SetActive (false);
	}

	public void OpenCandyShop ()
	{
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		candyShopBtn.image.sprite = _candyShopState[0];
		monsterShopBtn.image.sprite = _monsterShopState [1];
		shopCandyPanel.SetActive (true);
		shopMonsterPanel.SetActive (false);
	}

	public void OpenMonsterShop ()
	{
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		candyShopBtn.image.sprite = _candyShopState[1];
		monsterShopBtn.image.sprite = _monsterShopState [0];
		shopCandyPanel.SetActive (false);
		shopMonsterPanel.SetActive (true);
	}

	/// <summary>
	/// Moves content child 0 back to x 1000, clears the hideShop animator flag, hides the shop, and
	/// brings back ManageUI's scroll rect and button panel.
	/// </summary>
	public void eventShopAnimation ()
	{
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		GetComponent<Animator>().SetBool("hideShop", false);
		gameObject.SetActive(false);
		ManageUI.Instance._scrollRect.SetActive(true);
		ManageUI.Instance._panelButtonBtn.SetActive(true);
	}

	public void NextPanelMonster()
	{
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		int current = GetCurrentPanelMonsterIndex();

		// With three pages and page 2 showing, current is 2, the last index, so page 2 is hidden
		// and page 0 is shown.
		if (current == panelMonster.Length - 1) {
			panelMonster [current].SetActive (false);
			panelMonster [0].SetActive (true);
		} else {
			panelMonster [current].SetActive (false);
			panelMonster [current + 1].SetActive (true);
		}
	}

	public void PreviousPanelMonster()
	{
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		int current = GetCurrentPanelMonsterIndex();

		// Wraps backwards, so on page 0 the last page is shown.
		if (current == 0) {
			panelMonster [current].SetActive (false);
			panelMonster [panelMonster.Length - 1].SetActive(true);
		} else if (current > 0) {
			panelMonster [current].SetActive (false);
			panelMonster [current - 1].SetActive(true);
		}
	}

	/// <summary>
	/// Returns the highest index whose page is active, or 0 when none is. With no page active, Next
	/// would then show page 1 and Previous the last page.
	/// </summary>
	private int GetCurrentPanelMonsterIndex(){
		int currentPanel = 0;

		for (int i = 0; i < panelMonster.Length; i++) {
			if (panelMonster [i].activeSelf) {
				currentPanel = i;
			}
		}

		return currentPanel;
	}

	public void BuyOrSelectCandy(){
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		// The item is read from the UI object the EventSystem has selected, so this must be called
		// from an item button's click.
		for (int i = 0; i < _listCandy.Length; i++) {
			// Not owned: remember the item, stop the Animator, slide the shop content to x -1000
			// and the confirm panel to x 0 over half a second.
			if (!CandyDataManager.Instance.CheckStatusOfCandy (EventSystem.current.currentSelectedGameObject.name)) {
				itemSelectToBuy = EventSystem.current.currentSelectedGameObject.name;
				GetComponent<Animator> ().enabled = false;
				transform.GetChild (0).gameObject.transform.DOLocalMoveX (-1000, 0.5f);
				_confirmPanel.SetActive (true);
				_confirmPanel.transform.DOLocalMoveX (0, 0.5f);
			} else if (!CandyDataManager.Instance.CheckSelectOfCandy (EventSystem.current.currentSelectedGameObject.name)) {
				if (_listCandy [i].name == EventSystem.current.currentSelectedGameObject.name) {
					_listCandy [i].transform.GetChild (1).gameObject.SetActive (true);
					_listCandy [i].transform.GetChild (1).GetComponent<Image> ().sprite = _statusBannerCandy [0];
					_listCandy [i].transform.GetChild (1).GetChild (0).GetComponent <Text> ().text = "Select";
					_listCandy[i].transform.GetChild (1).GetChild (0).transform.localPosition = new Vector3 (-10.6f, 11.8f, _listCandy[i].transform.GetChild (1).GetChild (0).transform.localPosition.z);
					_listCandy [i].transform.GetChild (1).GetChild (1).gameObject.SetActive (false);
					CandyDataManager.Instance.UpdateDataWhenSelect (_listCandy [i].name);
					LoadCandyItem ();
				}
			}else{
				Debug.Log ("Da chon item nay");
			}
		}
	}

	public void AcceptBuy(){
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		// The purchase goes through only if the mission points cover the price and the price is
		// nonzero. A price of 0 is refused like an unaffordable one, and both post a notification
		// instead.
		if (InitScript.Mission_Complete >= CandyDataManager.Instance.GetPriceOfCandy(itemSelectToBuy) && CandyDataManager.Instance.GetPriceOfCandy(itemSelectToBuy) != 0) {
		
			Debug.Log ("abcd");
			// Points are subtracted before the data manager marks the item bought; then the list
			// is repainted and the pending name cleared.
			InitScript.Instance.SubMission (CandyDataManager.Instance.GetPriceOfCandy(itemSelectToBuy));
			GetComponent<Animator> ().enabled = true;
			_confirmPanel.transform.DOLocalMoveX (1000, 0.5f);
			_confirmPanel.SetActive (false);
			transform.GetChild (0).gameObject.transform.DOLocalMoveX (0, 0.5f);
			CandyDataManager.Instance.UpdateDataWhenBuy(itemSelectToBuy);
			LoadCandyItem ();
			itemSelectToBuy = string.Empty;
		} else {
			this.PostEvent (EvenID.OnGetNotification, "Not enough mission point to buy this item !!");
		}
	}

	public void CancelBuy(){
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		itemSelectToBuy = string.Empty;
		// Both panels slide back. The confirm panel is hidden and the Animator re-enabled only
		// when their tweens complete, through SetActiveObj and EnableAnimator.
		_confirmPanel.transform.DOLocalMoveX (1000, 0.5f).OnComplete(SetActiveObj);
		transform.GetChild (0).gameObject.transform.DOLocalMoveX (0, 0.5f).OnComplete (EnableAnimator);
	}

	private void SetActiveObj(){
		_confirmPanel.SetActive (false);
	}

	private void EnableAnimator(){
		GetComponent<Animator> ().enabled = true;
	}

	/// <summary>
	/// Same flow as BuyOrSelectCandy, but with the monster data manager, _confirmPanelMonster and
	/// banner child 2.
	/// </summary>
	public void BuyOrSelectMonster(){
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		for (int i = 0; i < _listMonster.Length; i++) {
			if (!MonsterDataManager.Instance.CheckStatusOfMonster (EventSystem.current.currentSelectedGameObject.name)) {
				itemSelectToBuy = EventSystem.current.currentSelectedGameObject.name;
				GetComponent<Animator> ().enabled = false;
				transform.GetChild (0).gameObject.transform.DOLocalMoveX (-1000, 0.5f);
				_confirmPanelMonster.SetActive (true);
				_confirmPanelMonster.transform.DOLocalMoveX (0, 0.5f);
			}else{
				Debug.Log (EventSystem.current.currentSelectedGameObject.name);
				if (!MonsterDataManager.Instance.CheckSelectOfMonster (EventSystem.current.currentSelectedGameObject.name)) {
					if (_listMonster [i].name == EventSystem.current.currentSelectedGameObject.name) {
						_listMonster [i].transform.GetChild (2).gameObject.SetActive (true);
						_listMonster [i].transform.GetChild (2).GetComponent<Image> ().sprite = _statusBannerMonster [0];
						_listMonster [i].transform.GetChild (2).GetChild (0).GetComponent <Text> ().text = "Select";
						_listMonster [i].transform.GetChild (2).GetChild (0).transform.localPosition = new Vector3 (11.5f, -12.5f, _listMonster [i].transform.GetChild (2).GetChild (0).transform.localPosition.z);
						_listMonster [i].transform.GetChild (2).GetChild (1).gameObject.SetActive (false);
						MonsterDataManager.Instance.UpdateDataWhenSelect (_listMonster [i].name);
						LoadMonsterItem ();
					}
				}else{
					Debug.Log ("Da chon item nay");
				}
			}
		}
	}

	public void AcceptBuyMonster(){
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		// Same check as AcceptBuy but against the gem count, so a monster priced 0 cannot be
		// bought here.
		if (InitScript.Gem_Count >= MonsterDataManager.Instance.GetPriceOfMonster(itemSelectToBuy) && MonsterDataManager.Instance.GetPriceOfMonster(itemSelectToBuy) != 0) {
			
			Debug.Log ("abcd");
			InitScript.Instance.SubGem (MonsterDataManager.Instance.GetPriceOfMonster(itemSelectToBuy));
			GetComponent<Animator> ().enabled = true;
			_confirmPanelMonster.transform.DOLocalMoveX (1000, 0.5f);
			_confirmPanelMonster.SetActive (false);
			transform.GetChild (0).gameObject.transform.DOLocalMoveX (0, 0.5f);
			MonsterDataManager.Instance.UpdateDataWhenBuy(itemSelectToBuy);
			LoadMonsterItem ();
			itemSelectToBuy = string.Empty;
		} else {
			this.PostEvent (EvenID.OnGetNotification, "Not enough diamond to buy this item !!");
		}
	}

	public void CancelBuyMonster(){
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		itemSelectToBuy = string.Empty;
		_confirmPanelMonster.transform.DOLocalMoveX (1000, 0.5f).OnComplete(SetActiveObjMonster);
		transform.GetChild (0).gameObject.transform.DOLocalMoveX (0, 0.5f).OnComplete (EnableAnimatorMonster);
	}

	private void SetActiveObjMonster(){
		_confirmPanelMonster.SetActive (false);
	}

	private void EnableAnimatorMonster(){
		GetComponent<Animator> ().enabled = true;
	}

	/// <summary>
	/// Each entry takes one of three states. Not owned gets a grey tint below full white on the
	/// item and its picture, plus the price banner with the price as text. Owned but not selected
	/// gets full white and no banner. Selected gets full white and the Select banner, with its
	/// label moved and the banner's child 1 hidden.
	/// </summary>
	private void LoadCandyItem(){
		for (int i = 0; i < _listCandy.Length; i++) {
			if (!CandyDataManager.Instance.CheckStatusOfCandy (_listCandy [i].name)) {
				_listCandy [i].GetComponent<Image>().color = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
				_listCandy[i].transform.GetChild(0).GetComponent<Image>().color = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
				_listCandy [i].transform.GetChild (1).GetComponent<Image> ().sprite = _statusBannerCandy [1];
				_listCandy [i].transform.GetChild (1).GetChild (0).GetComponent <Text> ().text = CandyDataManager.Instance.GetPriceOfCandy(_listCandy [i].name).ToString();
			}else if (!CandyDataManager.Instance.CheckSelectOfCandy (_listCandy [i].name)) {
				_listCandy [i].transform.GetChild (1).gameObject.SetActive (false);
				_listCandy [i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				_listCandy[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			}else{
				_listCandy [i].transform.GetChild(1).gameObject.SetActive (true);
				_listCandy [i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				_listCandy[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				_listCandy [i].transform.GetChild (1).GetComponent<Image> ().sprite = _statusBannerCandy [0];
				_listCandy [i].transform.GetChild (1).GetChild (0).GetComponent <Text> ().text = "Select";
				_listCandy[i].transform.GetChild (1).GetChild (0).transform.localPosition = new Vector3 (-10.6f, 11.8f, _listCandy [i].transform.GetChild (1).GetChild (0).transform.localPosition.z);
				_listCandy [i].transform.GetChild (1).GetChild (1).gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Same three states as LoadCandyItem, except only child 1 is tinted and the banner is child 2,
	/// with a different label position.
	/// </summary>
	private void LoadMonsterItem(){
		for (int i = 0; i < _listMonster.Length; i++) {
			if (!MonsterDataManager.Instance.CheckStatusOfMonster (_listMonster [i].name)) {
				_listMonster[i].transform.GetChild(1).GetComponent<Image>().color = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
				_listMonster [i].transform.GetChild (2).GetComponent<Image> ().sprite = _statusBannerMonster [1];
				_listMonster [i].transform.GetChild (2).GetChild (0).GetComponent <Text> ().text = MonsterDataManager.Instance.GetPriceOfMonster(_listMonster [i].name).ToString();
			}else if (!MonsterDataManager.Instance.CheckSelectOfMonster (_listMonster [i].name)) {
				_listMonster[i].transform.GetChild (2).gameObject.SetActive (false);
				_listMonster[i].transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			}else{
				_listMonster [i].transform.GetChild(2).gameObject.SetActive (true);
				_listMonster[i].transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				_listMonster [i].transform.GetChild (2).GetComponent<Image> ().sprite = _statusBannerMonster [0];
				_listMonster [i].transform.GetChild (2).GetChild (0).GetComponent <Text> ().text = "Select";
				_listMonster[i].transform.GetChild (2).GetChild (0).transform.localPosition = new Vector3 (11.5f, -12.5f, _listMonster [i].transform.GetChild (2).GetChild (0).transform.localPosition.z);
				_listMonster [i].transform.GetChild (2).GetChild (1).gameObject.SetActive (false);
			}
		}
	}

}
