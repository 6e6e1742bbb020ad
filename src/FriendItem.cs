/*
 * A list row for one Facebook friend: the setters fill the name, avatar and id, and OnEnable reads
 * a PlayerPrefs string keyed by that id to choose the invite button's state and sprite.
 * SendRequest sends an app request to the stored id only while logged in. On success it raises a
 * persisted invite counter and posts an event; otherwise it posts a failure notification. The id
 * must be set before the object is enabled, or OnEnable checks the wrong key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Facebook.Unity;

public class FriendItem : MonoBehaviour
{
    public Sprite defaultAvatar;
    public Image pictureProfile;
    public Text nameProfile;
    public Button InviteBtn;
    public string idFriend;
    public string nameProf = string.Empty;
    public Sprite[] _buttonState;

    string newName = string.Empty;
    private List<string> sendedId = new List<string>();

    private void OnEnable()
    {
        // With no stored entry for this id, the button stays clickable and shows the first state
        // sprite.
        if (!PlayerPrefs.HasKey(idFriend))
        {
            this.InviteBtn.interactable = true;
            InviteBtn.image.sprite = _buttonState[0];
        }
        else if (PlayerPrefs.GetString(idFriend) == "NotInvited")
        {
            this.InviteBtn.interactable = true;
            InviteBtn.image.sprite = _buttonState[0];
            PlayerPrefs.SetString(idFriend, "NotInvited");
        }
        else if (PlayerPrefs.GetString(idFriend) == "Invited")
        {
            // An "Invited" entry locks the button and shows the second sprite. Any other stored
            // value leaves the button as it was.
            this.InviteBtn.interactable = false;
            InviteBtn.image.sprite = _buttonState[1];
        }
    }

    public void ResetData()
    {
        this.nameProfile.text = string.Empty;
        this.idFriend = string.Empty;
        this.pictureProfile.sprite = defaultAvatar;
    }

    public void SetName(string name)
    {
        this.nameProfile.text = name;
        // The spaces are removed and the result lowercased with a trailing space; for example,
        // "Ann Lee" becomes "annlee ".
        this.newName = name.Replace(" ", string.Empty);
        this.nameProf = this.newName.ToLower() + " ";
    }

    public void SetId(string id)
    {
        this.idFriend = id;
        // Only the current friend's id is kept, so SendRequest addresses this friend alone.
        this.sendedId.Clear();
        this.sendedId.Add(id);
    }

    public void SetAvatar(Sprite pictureProf)
    {
        this.pictureProfile.sprite = pictureProf;
    }

    public void SendRequest()
    {
        if (FB.IsLoggedIn)
        {
            FB.AppRequest(
            "Come play with me!",
            this.sendedId,
            default(IEnumerable<object>),
            default(List<string>),
            default(int?),
            "Come play with me!",
            "Feed Me Candy",
            callback: delegate (IAppRequestResult result)
            {
                // An error and a cancelled dialog both go to the failure notification.
                if (result.Error == null && result.Cancelled == false)
                {
                    // GetInt returns 0 for a missing key, so the first successful invite stores 1.
                    PlayerPrefs.SetInt("INVITED_FRIEND", PlayerPrefs.GetInt("INVITED_FRIEND") + 1);

                    this.PostEvent(EvenID.OnUserInvitedFriendSuccessfully);
                }
                else
                {
                    this.PostEvent(EvenID.OnGetNotification, "Send request invite failed!");
                }
            });
        }
    }
}
