using UnityEngine;
using System;
using System.Collections;
using System.Text;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;

public class FBController : MonoBehaviour
{

    public static string UserId = string.Empty;
    public static string UserName = "Me";
    public static string UserUrlAvatar = string.Empty;
    public static bool isHavePublishActions;
    public static bool isHaveReadActions;
    public static void FBInit()
    {
        isHavePublishActions = false;
        isHaveReadActions = false;
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private static void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private static void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public static void FBLogin()
    {
        if (FB.IsLoggedIn)
            return;
        try
        {
            List<string> perms = new List<string>();
            perms.Add("publish_actions");
            FB.LogInWithPublishPermissions(perms, result =>

            {
                if (FB.IsLoggedIn)
                {
                    // logined
                    FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                    {
                        JSONNode node = JSON.Parse(rsl.RawResult);
                        UserId = node["id"].Value;
                        UserName = node["name"].Value;
                        UserUrlAvatar = node["picture"]["data"]["url"].Value;
                    });           
                }

            }
        );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }


    public static void FBLoginRead()
    {
        try
        {
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("email");
            perms.Add("user_friends");
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        if (t.Equals("user_friends"))
                        {
                            isHaveReadActions = true;
                        }
                    }
                    //logined
                    FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                    {
                        JSONNode node = JSON.Parse(rsl.RawResult);
                        UserId = node["id"].Value;
                        UserName = node["name"].Value;
                        UserUrlAvatar = node["picture"]["data"]["url"].Value;
                    });
                    try
                    {
                        ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
                else
                {
                    ManageUI.Instance.displayNotification("Login Facebook failed!!");
                }
            }
        );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static void FBLoginReadBySendGift()
    {
        try
        {
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("email");
            perms.Add("user_friends");
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        if (t.Equals("user_friends"))
                        {
                            isHaveReadActions = true;
                        }
                    }
                    //logined
                    FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                    {
                        JSONNode node = JSON.Parse(rsl.RawResult);
                        UserId = node["id"].Value;
                        UserName = node["name"].Value;
                        UserUrlAvatar = node["picture"]["data"]["url"].Value;
                    });
                    try
                    {
                        ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
                    }
                    catch (NullReferenceException)
                    {
                    }
                    SendGiftManager.Instance.FetchFBData();
                }
                else
                {
                    ManageUI.Instance.displayNotification("Login Facebook failed!!");
                }
            }
        );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static void FBLoginReadByFriendLB()
    {
        try
        {
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("email");
            perms.Add("user_friends");
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        if (t.Equals("user_friends"))
                        {
                            isHaveReadActions = true;
                        }
                    }
                    //logined
                    FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                    {
                        JSONNode node = JSON.Parse(rsl.RawResult);
                        UserId = node["id"].Value;
                        UserName = node["name"].Value;
                        UserUrlAvatar = node["picture"]["data"]["url"].Value;
                    });
                    try
                    {
                        ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
                    }
                    catch (NullReferenceException)
                    {
                    }
                    FriendLBEventDispatcher.OnReceived += FriendLBManager.Instance.GetListScore;
                    FriendLBEventDispatcher.OnReceivedAction();
                }
                else
                {
                    ManageUI.Instance.displayNotification("Login Facebook failed!!");
                }
            }
        );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static void FBLoginReadByInviteFriend()
    {
        try
        {
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("email");
            perms.Add("user_friends");
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        if (t.Equals("user_friends"))
                        {
                            isHaveReadActions = true;
                        }
                    }
                    //logined
                    FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                    {
                        JSONNode node = JSON.Parse(rsl.RawResult);
                        UserId = node["id"].Value;
                        UserName = node["name"].Value;
                        UserUrlAvatar = node["picture"]["data"]["url"].Value;
                    });
                    try
                    {
                        ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
                    }
                    catch (NullReferenceException)
                    {
                    }
                    ManageUI.Instance.OpenInviteFriend();
                }
                else
                {
                    ManageUI.Instance.displayNotification("Login Facebook failed!!");
                }
            }
        );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static void FBLoginReadBySetting()
    {
        try
        {
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("email");
            perms.Add("user_friends");
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        if (t.Equals("user_friends"))
                        {
                            isHaveReadActions = true;
                        }
                    }
                    //logined
                    FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                    {
                        JSONNode node = JSON.Parse(rsl.RawResult);
                        UserId = node["id"].Value;
                        UserName = node["name"].Value;
                        UserUrlAvatar = node["picture"]["data"]["url"].Value;

                        PlayerPrefs.SetString("username", UserName);

                        try
                        {
                            ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
                        }
                        catch (NullReferenceException)
                        {
                        }

                        try
                        {
                            SettingManager.Instance._myChangeName.text = UserName;
                        }
                        catch (NullReferenceException)
                        {

                        }

                    });

                    if (!PlayerPrefs.HasKey("firstLogin") || PlayerPrefs.GetInt("firstLogin") != 1)
                    {
                        InitScript.Instance.AddGem(50);
                        PlayerPrefs.SetInt("firstLogin", 1);
                    }

                    ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];

                    try
                    {
                        SettingManager.Instance.LoginFB.image.sprite = SettingManager.Instance._loginFBState[1];
                    }
                    catch (NullReferenceException)
                    {

                    }

                }
                else
                {
                    ManageUI.Instance.displayNotification("Login Facebook failed!!");
                }
            

        }
        );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static void FBLoginWrite()
    {
        try
        {
            List<string> perms = new List<string>();
            perms.Add("publish_actions");
            FB.LogInWithPublishPermissions(perms, result =>
            {
                if (result.Cancelled)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        Debug.Log("user permission " + t);
                    }
                }

                if (FB.IsLoggedIn)
                {
                    foreach (var t in AccessToken.CurrentAccessToken.Permissions)
                    {
                        if (t.Equals("publish_actions"))
                        {
                            FB.API("/me?fields=picture,id,name", HttpMethod.GET, rsl =>
                            {
                                JSONNode node = JSON.Parse(rsl.RawResult);
                                UserId = node["id"].Value;
                                UserName = node["name"].Value;
                                UserUrlAvatar = node["picture"]["data"]["url"].Value;
                            });
                            isHavePublishActions = true;
                            try
                            {
                                ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
                            }
                            catch (NullReferenceException)
                            {
                            }
                            SubmitScore(PlayerPrefs.GetInt("BEST_SCORE"));
                        }
                    }
                }
                else
                {
                    Debug.Log("Cant login");
                }
            });
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    static bool checkPermission(string _per)
    {
        if (FB.IsLoggedIn)
        {
            foreach (string _permission in AccessToken.CurrentAccessToken.Permissions)
            {
                if (_permission.Equals(_per))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static string getPermission()
    {
        StringBuilder ss = new StringBuilder();
        foreach (string _permission in AccessToken.CurrentAccessToken.Permissions)
        {
            ss.Append(_permission);
            ss.Append("--");
        }
        return ss.ToString();
    }

    public static void FBLogout()
    {
        try
        {
            FB.LogOut();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static void GetMyRequest_TEST()
    {
        int CountRequest = UnityEngine.Random.Range(0, 1250) % 10 + 1;
        FBMessage[] list = new FBMessage[CountRequest];
        for (int i = 0; i < CountRequest; i++)
        {
            list[i] = new FBMessage();

            list[i].SetData("0", string.Empty, "Test " + i, "Message " + i, ((i % 2) == 0) ? "SendLife" : "AskLife", "2016-01-27T09:03:32+0000");
        }

        FriendGiftManager.Instance.ReceivedRequest(list);
    }

    public static void GetMyRequest_TEST2()
    {
        string text = "{\"data\": [{ \"id\": \"100000000000001_200000000000001\", \"from\": { \"name\": \"Jane Sample\", \"id\": \"100000000000002\" }, \"message\": \"Give me Life\", \"data\": \"AskLife\", \"created_time\": \"2016-02-19T07:32:05+0000\"  }]}";
        JSONNode rsl = JSON.Parse(text);

        int numData = rsl["data"].Count;
        if (numData == 0)
            return;

        FBMessage[] list = new FBMessage[numData];
        for (int i = 0; i < numData; i++)
        {
            list[i] = new FBMessage();

            list[i].SetData(rsl["data"][i]["id"].Value, rsl["data"][i]["from"]["id"].Value,
                rsl["data"][i]["from"]["name"].Value, rsl["data"][i]["message"].Value,
                rsl["data"][i]["data"].Value, rsl["data"][i]["created_time"].Value);
        }
        FriendGiftManager.Instance.ReceivedRequest(list);
    }

    public static void GetMyRequest()
    {
        FB.API("/me/apprequests?fields=id,from,message,data,created_time", HttpMethod.GET, result =>
            {
                if (result != null)
                {
                    JSONNode node = JSON.Parse(result.RawResult);

                    int numData = node["data"].Count;
                    if (numData == 0)
                        return;

                    FBMessage[] list = new FBMessage[numData];

                    ManageUI.Instance.haveNewGift = true;
                    for (int i = 0; i < numData; i++)
                    {
                        list[i] = new FBMessage();

                        list[i].SetData(node["data"][i]["id"].Value, node["data"][i]["from"]["id"].Value,
                            node["data"][i]["from"]["name"].Value, node["data"][i]["message"].Value,
                            node["data"][i]["data"].Value, node["data"][i]["created_time"].Value);
                    }

                    if (ManageUI.Instance._inboxPanel.activeSelf)
                    {
                        FriendGiftManager.Instance.ReceivedRequest(list);
                    }
                }
            });
    }

    // text: 2015-06-12T07:59:10+0000
    public static string CheckTime(string time)
    {
        DateTime utcTime = DateTime.UtcNow;

        string[] temp = time.Split(new char[] { '-', 'T', ':', '+' }, StringSplitOptions.RemoveEmptyEntries);

        DateTime myTime = new DateTime(int.Parse(temp[0]), int.Parse(temp[1]),
            int.Parse(temp[2]), int.Parse(temp[3]), int.Parse(temp[4]), int.Parse(temp[5]), DateTimeKind.Utc);

        TimeSpan span = utcTime - myTime;


        StringBuilder spanFormat = new StringBuilder();


        if (span.Days > 0)
            spanFormat.Append(span.Days + "d");
        if (span.Hours > 0)
            spanFormat.Append(span.Hours + "h");

        if (span.Minutes > 0)
            spanFormat.Append(span.Minutes + "m");
        else
            spanFormat.Append(span.Seconds + "s");

        spanFormat.Append(" ago");
        return spanFormat.ToString();
    }

    public static void FBDeleteRequest(string RequestId, FriendGiftItem script, int mySTT = 0)
    {
        try
        {
            FB.API("/" + RequestId + "?method=delete", HttpMethod.GET, result =>
            {
                JSONNode rsl = JSON.Parse(result.RawResult);

                if (rsl["success"].Value.Equals("true"))
                {
                    FriendGiftManager.Instance.ReSortList(mySTT);
                }
            }
            );
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static IEnumerator LoadPictureEnumeratorByID(string userId, Image img)
    {
        WWW url = new WWW("https://graph.facebook.com/" + userId + "/picture?width=128&height=128");
        Texture2D textFb = new Texture2D(49, 50, TextureFormat.ARGB32, false);
        yield return url;
        url.LoadImageIntoTexture(textFb);
        img.sprite = FBController.TextureToSprite(textFb);
    }

    public static Sprite TextureToSprite(Texture2D input)
    {
        Texture2D tempTexture = new Texture2D(input.width, input.height, input.format, false);
        Color[] temp = input.GetPixels(0, 0, input.width, input.height);
        tempTexture.SetPixels(temp);
        tempTexture.Apply();
        return Sprite.Create(tempTexture, new Rect(0.0f, 0.0f, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f), 40.0f);
    }

    public static void SubmitScore(int _score)
    {
        if (FB.IsLoggedIn && isHavePublishActions)
        {
            var scoreData = new Dictionary<string, string>();
            scoreData["score"] = _score.ToString();
            FB.API("/me/scores", HttpMethod.POST, result =>
            {
                if (result != null)
                    Debug.Log(result.RawResult);
            }, scoreData);
        }
        else
        {
            FBLoginWrite();
        }
    }
}

public class FBMessage
{
    public string idRequest;
    public string idAsker;
    public string nameAsker;
    public string message;
    public string data;
    public string createdTime;
    public FBMessage()
    {
    }

    public void SetData(string id, string asker, string name, string mess, string data, string time)
    {
        this.idRequest = id;
        this.idAsker = asker;
        this.nameAsker = name;
        this.message = mess;
        this.data = data;
        this.createdTime = time;
    }
}
