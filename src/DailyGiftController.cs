/*
 * Gates a once-a-day wheel spin on a stored date. SpinNow saves tomorrow's date in PlayerPrefs as
 * "year;month;day" and starts the wheel, and getLastTimeGift reads that back as midnight of the
 * saved day. OnEnable reloads it into ManageUI._myTimeForGift, and each Update compares it with
 * the clock to either unlock the button or show a countdown.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class DailyGiftController : MonoBehaviour {
	public static DailyGiftController Instance;

	public Button _spinBtn;
	public Text _textTime;
	public GameObject _spinWheel;

	private TimeSpan _mydeltaTime;
	/// <summary>
	/// Keeps a single instance that survives scene loads; a later copy destroys itself before it
	/// can replace Instance.
	/// </summary>
	void Awake(){
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void OnEnable()
	{
		_spinWheel.transform.localEulerAngles = new Vector3 (0, 0, 0);
		ManageUI._myTime = System.DateTime.Now;
		 ManageUI._myTimeForGift = getLastTimeGift ();
		if (ManageUI._myTimeForGift == System.DateTime.MinValue || ManageUI._myTime.CompareTo(ManageUI._myTimeForGift) > 0) {
			ManageUI.Instance.haveDailyGift=true;
			_textTime.text  = "Spin Now!";
			_spinBtn.interactable = true;
		}else{
			ManageUI.Instance.haveDailyGift=false;
			_textTime.text  = "Spin Now!";
			_mydeltaTime = ManageUI._myTimeForGift - ManageUI._myTime;
			// Only the Hours, Minutes and Seconds parts are shown, so a gap of a day or more drops
			// the days.
			_textTime.text  = _mydeltaTime.Hours  + "h:" + _mydeltaTime.Minutes  + "m:" + _mydeltaTime.Seconds + "s";
			_spinBtn.interactable = false;
		}
	}
	// Update is called once per frame
	void Update () {
		// The unlock test and the countdown below both use the live clock.
		if(ManageUI._myTimeForGift == System.DateTime.MinValue || System.DateTime.Now.CompareTo(ManageUI._myTimeForGift) > 0){
			_textTime.text  = "Spin Now!";
			_spinBtn.interactable = true;
		}else{
			// The countdown runs to midnight of the saved date: after a spin at 15:20 it shows
			// 8h:40m:0s.
			_mydeltaTime = getLastTimeGift() - System.DateTime.Now;
			_textTime.text = _mydeltaTime.Hours  + "h:" + _mydeltaTime.Minutes  + "m:" + _mydeltaTime.Seconds  + "s";
			_spinBtn.interactable = false;
		}
	}

	public System.DateTime getLastTimeGift(){

		string lastSpinTime = PlayerPrefs.GetString("DAILY_GIFT_TIME",string.Empty);
		if(lastSpinTime.Equals(string.Empty)){
			// DateTime(1,1,1) equals DateTime.MinValue, which callers treat as never spun.
			return new System.DateTime(1,1,1);
		}
		string[] strNum = lastSpinTime.Split(';');
		return new System.DateTime (int.Parse(strNum[0]),int.Parse(strNum[1]),int.Parse(strNum[2]));
	}

	public void SpinNow(){
		ManageUI._myTimeForGift = System.DateTime.Now.AddDays (1);
		
		PlayerPrefs.SetString ("DAILY_GIFT_TIME", ManageUI._myTimeForGift.Year+";"+ManageUI._myTimeForGift.Month+";"+ManageUI._myTimeForGift.Day);

		SpinWheel.Instance.StartSpinWheel ();
		_textTime.text  = _mydeltaTime.Hours  + "h:" + _mydeltaTime.Minutes  + "m:" + _mydeltaTime.Seconds  + "s";
		_spinBtn.interactable = false;
		ManageUI.Instance.haveDailyGift = false;
	}
}
