/*
 * One row of a friend-gift inbox: SetDataRequest fills it from an FBMessage or hides it when the
 * request id is empty, and AcceptGift grants 10 gems and asks FBController to delete the request,
 * passing this row and its index.
 */
using UnityEngine.UI;
using UnityEngine;

public class FriendGiftItem : MonoBehaviour {
	public int mySTT;
	public Image pictureProfile;
	public Text namePro;
	public Text messageInbox;
	public FBMessage myInfor;

	void OnEnable(){
		pictureProfile.sprite = null;
		namePro.text = string.Empty;
		myInfor = new FBMessage ();
		myInfor.createdTime = "2016-01-27T09:03:32+0000";
	}
	public void SetDataRequest(int _mySTT , FBMessage _message){
		if(_message.idRequest == null || _message.idRequest.Equals(string.Empty)){
			gameObject.SetActive(false);
			return;
		}


		mySTT = _mySTT;
		myInfor = _message;
		namePro.text = myInfor.nameAsker;

		string createTime = FBController.CheckTime (myInfor.createdTime);
		messageInbox.text = "Send a gift for you"+" ( "+createTime+" ) ";

			// The profile picture is fetched only for request ids other than "0".
			if(!myInfor.idRequest.Equals("0")){
				StartCoroutine(FBController.LoadPictureEnumeratorByID(myInfor.idAsker, pictureProfile));
			}
	}
	public void AcceptGift(){
		InitScript.Instance.AddGem (10);
		FBController.FBDeleteRequest(myInfor.idRequest,this,mySTT);
	}
}
