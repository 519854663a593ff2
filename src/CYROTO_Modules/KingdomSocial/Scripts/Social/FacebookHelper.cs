/*
 * Implements ISocialHelper with the Facebook Unity SDK. It covers initialisation, login with a
 * fixed permission set plus extras, Graph API friend queries, app requests, activity posts, event
 * logging and profile pictures. Each asynchronous operation stores its caller's callback in a
 * field that the matching SDK callback later reads, so a second call of the same kind made before
 * the first returns replaces the stored callback. Granted permissions are cached after a
 * successful login or on the first activity post, and cleared on logout. Pictures are looked up in
 * memory, then in UserProfilePicManager's local store, then downloaded, and a download fills both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Facebook;
using Facebook.MiniJSON;
using System.Collections;

/// <summary>
/// FB Sdk Reference
/// https://developers.facebook.com/docs/unity/reference/current/FB.Canvas
/// 
/// FB Log Event
/// https://developers.facebook.com/docs/unity/reference/current/FB.AppEvents.LogEvent?locale=zh_TW
/// https://developers.facebook.com/docs/unity/reference/current/AppEventName
/// https://developers.facebook.com/docs/unity/reference/current/AppEventParam
/// https://www.facebook.com/help/318464268247486?helpref=search&query=%E7%B5%84%E5%90%88%E4%BA%8B%E4%BB%B6%E8%88%87%E5%8F%83%E6%95%B8&sr=6
/// </summary>
public class FacebookHelper : ISocialHelper
{
    public delegate void FacebookHelperDelegate(FBHResult result);

    public enum IMAGE_SIZE
    {
        small = 0,
        normal,
        large,
        square
    };

    private Action<bool, string> loginDelegate;
    private Action<bool, string, string[]> sendRequestDelegate;
    private Action initCallBack;
    private Action cachePermissionCallback;
    /// <summary>
    /// Set to false by Init and set to true on the first PostActivityFeed, so the permission fetch
    /// for posting happens only once.
    /// </summary>
    private bool permissionsCacheFlag;

    /// <summary>
    /// Keyed by ConvertUrlToKey of the picture URL. Only completed downloads add to it.
    /// </summary>
    private Dictionary<string, Texture> pictureProfileDics = new Dictionary<string, Texture>();
    /// <summary>
    /// These are requested on every login and are the only permissions ParsePermissions records.
    /// </summary>
    private static readonly String[] permissions = { "email", "publish_actions", "user_friends" };

    /// <summary>
    /// Maps a permission name to whether its status was granted. A permission that is absent counts
    /// as not granted.
    /// </summary>
    private Dictionary<string, bool> permissionsCache = new Dictionary<string, bool>();

#region SocialHelper Implementation
    
    public void Init(Action callback)
    {
        permissionsCacheFlag = false;
        initCallBack = callback;
        // onInitComplete calls the stored callback. onHideUnity pauses and resumes game time while
        // the game is hidden.
        FB.Init(onInitComplete, onHideUnity);
    }

    public bool IsSessionValid
    {
        get { return FB.IsInitialized && FB.IsLoggedIn; }
    }

    public bool IsInitialised
    {
        get { return FB.IsInitialized; }
    }

    /// <summary>
    /// Logins the specified call back. with specific permission
    /// </summary>
    /// <param name="callBack">Call back.</param>
    /// <param name="extraPermissions">Extra permissions.</param>
    public void Login(Action<bool, string> callBack, string[] extraPermissions = null)
    {
		Debug.Log ("login " + callBack + " ::" + FB.IsLoggedIn);
		loginDelegate = callBack;

		// When already logged in, the SDK login is skipped and a locally made result goes straight
		// to onLoginComplete, which reports through the same callback and refreshes the permission
		// cache.
		if (FB.IsLoggedIn)
		{
			onLoginComplete(new FBResult("Already Logged In", null));
		}
		else
		{
			// Extras are appended with the same separator. For example, extras {"x","y"} give
			// "email, publish_actions, user_friends, x, y".
			string currentPermissions = GetPermissionsCSV();
			if (extraPermissions != null)
			{
				String extraPermissionsCSV = String.Join(", ", extraPermissions);
				currentPermissions += ", " + extraPermissionsCSV;
			}

			Debug.Log("FbPermissions:" + currentPermissions);
			FB.Login(currentPermissions, facebookDelegateForLogin);
		}
	}

    /// <summary>
    /// query Facebook friends using me/friends
    /// </summary>
    public void GetFriends(Action<bool, FriendDataList> callback)
    {
        // Success needs an empty error and non-empty text. On failure the callback still gets an
        // empty list rather than null. On success each item in "data" gives its id and name.
        APICall("me/friends", HttpMethod.GET,
            result =>
            {
                bool success = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text);

                var friendDataList = new FriendDataList();
                if (success)
                {
                    var dict = Json.Deserialize(result.Text) as IDictionary;
                    foreach (IDictionary data in (IList)dict["data"])
                    {
                        friendDataList.Add(new FriendData { SocialId = data["id"].ToString(), Name = data["name"].ToString() });
                    }
                }

                callback(success, friendDataList);
            });
    }

    private void APICall(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        // Every query gets a "v2.0/" prefix, so "me/friends" is sent as "v2.0/me/friends".
        FB.API("v2.0/" + query, method, callback, formData);
    }

    public void GetInviatableFriends(Action<bool, InvitableFriendList> callback)
    {
        // With a profile size of 100, the query becomes
        // "me/invitable_friends?fields=picture.width(100).height(100),name".
        int profileSize = PPLSDKConfig.inst.FacebookProfileSize;
		
        APICall("me/invitable_friends?fields=picture.width(" + profileSize + ").height(" + profileSize + "),name", HttpMethod.GET,
            result =>
            {
                bool success = string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text);
                if (!success)
                {
                    // Unlike GetFriends, a failure here passes null instead of an empty list.
                    callback(false, null);
                    return;
                }
                var dict = Json.Deserialize(result.Text) as IDictionary;
                InvitableFriendList invitableFriendList = new InvitableFriendList();

                // Each entry's picture URL is nested as picture, then data, then url.
                foreach (IDictionary data in (IList)dict["data"])
                {
                    invitableFriendList.Add(new InvitableFriendData
                        {
                            InvitationId = data["id"].ToString(),
                            Name = data["name"].ToString(),
                            ProfilePictureUrl = (((data["picture"] as IDictionary)["data"] as IDictionary)["url"].ToString())
                        });
                }

                callback(true, invitableFriendList);
            });
    }

    /// <summary>
    /// fb logout
    /// </summary>
    public void Logout()
    {
        // The cache is emptied so that permissions from the previous session are not reported for
        // the next one.
        permissionsCache.Clear();
        FB.Logout();
    }

    public string SocialUserId
    {
        get { return FB.UserId; }
    }

    public string AccessToken
    {
        get { return FB.AccessToken; }
    }

    public void LogEvent(string eventName, Dictionary<string, object> parameters = null, float sum = 0)
    {
        // Events raised while logged out are dropped without notice.
        if (FB.IsLoggedIn)
        {
            FB.AppEvents.LogEvent(eventName, sum, parameters);
        }
    }

    public void SendItem(string message, string itemId, string[] to, Action<bool, string, string[]> callback, string title = "")
    {
        // All four request methods share sendRequestDelegate and onSendRequestCallback, so only
        // the most recent request's callback is answered.
        sendRequestDelegate = callback;
        FB.AppRequest(
            message,
            OGActionType.Send,
            itemId, to,
            string.Empty,
            title,
            onSendRequestCallback
        );
    }

    public void AskItem(string message, string itemId, Action<bool, string, string[]> callback, string title = "")
    {
        sendRequestDelegate = callback;
        // No recipients are passed, so the recipients are picked in the request dialog.
        FB.AppRequest(
            message,
            OGActionType.AskFor,
            itemId, (List<object>)null, (string[])null, null,
            string.Empty,
            title,
            onSendRequestCallback
        );
    }

    public void Invite(string message, string[] to, Action<bool, string, string[]> callback, string title)
    {
        sendRequestDelegate = callback;
        FB.AppRequest(
            message,
            to,
            null,
            null,
            null,
            string.Empty,
            title,
            onSendRequestCallback
        );
    }

    public void SendRequest(string message, Action<bool, string, string[]> callback, string title = "", string[] to = null,
                            List<object> filters = null, string[] excludesIds = null)
    {
        sendRequestDelegate = callback;
        FB.AppRequest(
            message,
            to,
            filters,
            excludesIds,
            null,
            string.Empty,
            title,
            onSendRequestCallback
        );
    }

    public void DeleteRequest(string requestId)
    {
        // No callback is passed, so the outcome of the delete is not observed.
        APICall(requestId, HttpMethod.DELETE, null, null);
    }

    private void onSendRequestCallback(FBResult result)
    {
        // This check runs first. An error that does not look like a network failure is taken as a
        // lost session, which starts a fresh login and skips the caller's callback.
        bool isSessionValid = isSessionValidByFBResult(result);
        if (!isSessionValid)
        {
            PPLSDK.Login(null);
            return;
        }

        if (sendRequestDelegate != null)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError(result.Error);
                sendRequestDelegate(false, null, null);
                return;
            }

            var dictionaryResult = Json.Deserialize(result.Text) as IDictionary;

            // A reply without a "request" id, or one flagged as cancelled, is reported as failure.
            if (!dictionaryResult.Contains("request") || CheckCancelled(dictionaryResult))
            {
                sendRequestDelegate(false, null, null);
                return;
            }

            var resultRequest = dictionaryResult["request"].ToString();
            var resultTo = dictionaryResult["to"] as IList;
            // The "to" list is copied into a string array of the same length and returned as the
            // recipients.
            var recipients = new string[resultTo.Count];
            resultTo.CopyTo(recipients, 0);

            sendRequestDelegate(true, resultRequest, recipients);
        }
    }

    private bool CheckCancelled(IDictionary dictionaryResult)
    {
        // The "cancelled" value is read through its string form, so both a boolean true and the
        // text "true" count as cancelled.
        return dictionaryResult.Contains("cancelled") && Boolean.Parse(dictionaryResult["cancelled"].ToString());
    }

    private bool CheckPermission(string permissionId)
    {
        return permissionsCache.ContainsKey(permissionId) && permissionsCache[permissionId];
    }

    public void PostActivityFeed(string actionString, Dictionary<string, string> parameters)
    {
        // On the first call the flag is set, the permissions are fetched, and the method calls
        // itself once the fetch returns. The second pass then reaches the permission check. Any
        // other call made before that fetch returns checks the cache as it stands.
        if (!permissionsCacheFlag)
        {
            permissionsCacheFlag = true;
            CachePermissions(() =>
            {
                PostActivityFeed(actionString, parameters);
            });
        }
        else if (CheckPermission("publish_actions"))
        {
            // An actionString of "x" posts the parameters to "me/x".
            APICall("me/" + actionString, HttpMethod.POST, null, parameters);
        }
        else
        {
            Debug.Log("<color=\"red\">publish_actions not permitted</color>");
        }
    }

    private bool isSessionValidByFBResult(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("[FacebookHelper] isSessionValidByFBResult Error " + result.Error);
        }

        // No error, an unknown-host error or an "offline" error all count as a valid session, so
        // network failures do not force a new login.
        return string.IsNullOrEmpty(result.Error) || result.Error.Contains("java.net.UnknownHostException") || result.Error.Contains("offline");
    }
		
    /// <summary>
    /// load the profile picture of socialId and attach it to target
    /// https://developers.facebook.com/docs/graph-api/reference/v2.3/user/thumbnail
    /// </summary>
    /// <param name="socialId">Social ID.</param>
    /// <param name="target">Target transform.</param>
    public void LoadProfilePicture(string socialId, Transform target)
    {
        // Both outcomes end in attachPicture. A cached or stored picture is attached through this
        // callback, while a download with a target attaches the picture itself inside
        // LoadPictureRoutine.
        CachePicture(GetImageUrlBySocialId(socialId), (Texture texture) =>
            {
                attachPicture(target, texture);
            }, target);
    }

    public void GetProfilePictureBySocialId(string socialId, Action<Texture> textureCallback)
    {
        CachePicture(GetImageUrlBySocialId(socialId), (Texture texture) =>
            {
                textureCallback(texture);
            });
    }

    public void GetProfilePictureByUrl(string url, Action<Texture> textureCallback)
    {
        CachePicture(url, (Texture texture) =>
            {
                textureCallback(texture);
            });
    }

    public string GetImageUrlBySocialId(string socialId)
    {
        int profileSize = PPLSDKConfig.inst.FacebookProfileSize;
        // The result is the Graph picture endpoint for the id, with width and height both set to
        // FacebookProfileSize.
        return "https://graph.facebook.com/" + socialId + "/picture?width=" + profileSize + "&height=" + profileSize;
    }

    private string ConvertUrlToKey(string url)
    {
        string key = url.Replace("://", "_");
        key = key.Replace('/', '_');
        return key;
    }

    #endregion

    /// <summary>
    /// The key parameter holds the URL itself. The method converts it to the cache key and tries
    /// memory first, then local storage.
    /// </summary>
    private void CachePicture(string key, Action<Texture> textureCallback, Transform target = null)
    {
        string convertedUrl = ConvertUrlToKey(key);

        // GetProfilePictureByUrl() didn't have a profile picture setting.
        // I update it from server if FB's picture's size <= 50 and GetProfilePictureByUrl() can get the profile picture including the picture in registry OR in hard disk.
        Texture pic = pictureProfileDics.ContainsKey(convertedUrl) ? pictureProfileDics[convertedUrl] : null;

        if (pic == null)
        {
            pic = UserProfilePicManager.LoadPicture(convertedUrl + ".jpg");
            // The picture is downloaded again when no stored copy exists, when the store marks it
            // as needing an update, or when it is 50 pixels wide or less. A picture loaded from
            // storage is not added to pictureProfileDics, so later calls read storage again.
            if (pic == null || UserProfilePicManager.IsFBImageNeededUpdate(convertedUrl + ".jpg") || pic.width <= 50)
            {
                loadImageByUrlKey(key, target, (Texture texture) =>
                    {
                        // Only non-null textures are forwarded. When a target is set, the download
                        // path attaches the picture and does not call back.
                        if (texture != null)
                        {
                            textureCallback(texture);
                        }
                    }); 
            }
            else
            {
                pic.anisoLevel = 0;
                if (textureCallback != null)
                {
                    textureCallback(pic);
                }
            }
        }
        else if (textureCallback != null)
        {
            textureCallback(pic);
        }
    }

    /// <summary>
    /// Any existing "image" child is removed first, and a new one is created only for a picture
    /// wider than 50 pixels. A small or null picture therefore leaves the target empty.
    /// </summary>
    private void attachPicture(Transform target, Texture pic)
    {
        if (target != null)
        {
            Transform image = target.FindChild("image");
            if (image != null)
            {
                // Unity destroys the object at the end of the frame, so the old child remains
                // until then.
                UnityEngine.Object.Destroy(image.gameObject);
                image = null;
            }

            if (pic != null && pic.width > 50)
            {
                GameObject imageObject = new GameObject("image");
                SpriteRenderer renderer = imageObject.AddComponent<SpriteRenderer>();
                // The sprite uses one pixel per unit with its pivot at the centre. The cast
                // requires the texture to be a Texture2D.
                renderer.sprite = Sprite.Create(pic as Texture2D, new Rect(0f, 0f, pic.width, pic.height), new Vector2(0.5f, 0.5f), 1f);
                renderer.sprite.name = "image";
                imageObject.transform.parent = target;
                // The image is scaled to 100 units tall. For example, a 200-pixel-high picture
                // gets a scale of 0.5.
                imageObject.transform.localScale = Vector3.one * 100f / (float)pic.height;
                imageObject.transform.localPosition = Vector3.zero;
                imageObject.transform.localRotation = Quaternion.identity;
                imageObject.layer = target.gameObject.layer;
            }
        }
    }

    private void loadImageByUrlKey(string url, Transform target, Action<Texture> textureCallback)
    {
        // FacebookHelper is not a MonoBehaviour, so the coroutine runs on PPLSDK.
        PPLSDK.StartCoroutine(LoadPictureRoutine(url, target, textureCallback));
    }

    private IEnumerator LoadPictureRoutine(string url, Transform target, Action<Texture> loadedTextureCallback)
    {
        WWW link = new WWW(url);
        yield return link;
        // After a download error only a warning is logged, and neither the callback nor
        // attachPicture runs.
        if (link.error != null)
        {
            Debug.LogWarning("WWW error: " + link.error);
        }
        else if (link.isDone)
        {
            Texture pic = link.texture;

            string dictKey = ConvertUrlToKey(url);
            if (pictureProfileDics.ContainsKey(dictKey))
            {
                // A newer download replaces the picture held in memory for the same key.
                pictureProfileDics[dictKey] = pic;
            }
            else
            {
                pictureProfileDics.Add(dictKey, pic);
            }

            if (target != null)
            {
                attachPicture(target, pic);
            }
            else
            {
                loadedTextureCallback(pic);
            }

            // save profile picutre in local registry/hard disk
            if (PPLSDKConfig.inst.ThreadedFBPictureSave)
            {
                // Both save paths write the file as key plus ".jpg", the name that CachePicture
                // later reads.
                PPLSDK.StartCoroutine(UserProfilePicManager.SavePictureAsync(dictKey + ".jpg", pic));
            }
            else
            {
                PPLSDK.StartCoroutine(UserProfilePicManager.SavePicture(dictKey + ".jpg", pic));
            }
        }
    }

    private Dictionary<string, object> parseString(string jsonString)
    {
        return Json.Deserialize(jsonString) as Dictionary<string, object>;
    }

    private FBHResult createFBHResult(FBResult result, object someObject)
    {
        FBHResult hResult = new FBHResult(result.Text, result.Texture, result.Error, someObject);
        return hResult;
    }

    #region FB delegate callbacks
    /// <summary>
    /// call back of login 
    /// </summary>
    /// <param name="result"></param>
    private void facebookDelegateForLogin(FBResult result)
    {
        Debug.Log("facebookDelegateForLogin :" + result.Text);
        onLoginComplete(result);
    }

    /// <summary>
    /// The stored callback runs whether or not the fetch succeeded, so PostActivityFeed's retry
    /// always happens and then reads whatever the cache holds.
    /// </summary>
    private void onPermissionsCallback(FBResult response)
    {
        if (string.IsNullOrEmpty(response.Error))
        {
            ParsePermissions(response);
        }
        else
        {
            Debug.LogError(response.Text);
        }

        if (cachePermissionCallback != null)
            cachePermissionCallback();
    }
	
    /// <summary>
    /// Only entries that name one of the three requested permissions are read. A status of
    /// "granted" means true, any other status means false, and a repeated entry overwrites the
    /// earlier one.
    /// </summary>
    private void ParsePermissions(FBResult response)
    {
        var responseObject = parseString(response.Text);
        foreach (Dictionary<string, object> permissionResponse in (responseObject["data"] as List<object>))
        {
            foreach (string permission in permissions)
            {
                if (permissionResponse.ContainsKey("permission")
                    && permissionResponse["permission"].ToString() == permission)
                {
                    bool granted = (permissionResponse["status"].ToString() == "granted");
                    if (!permissionsCache.ContainsKey(permission))
                        permissionsCache.Add(permission, granted);
                    else
                        permissionsCache[permission] = granted;
                }
            }
        }
    }

    private void onLoginComplete(FBResult result)
    {
        // There are three outcomes: an error, no login (taken as cancelled by the player), or
        // success, which also refreshes the permission cache.
        if (result.Error != null)
        {
            Debug.Log("FacebookHelper - Error Text " + result.Error);
            if (loginDelegate != null)
            {
                loginDelegate(false, "Error Response:\n" + result.Error);
            }
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("FacebookHelper - Login Cancelled");
            if (loginDelegate != null)
            {
                loginDelegate(false, "Login cancelled by Player");
            }
        }
        else
        {
            Debug.Log("FacebookHelper - Login Sucess");
            if (loginDelegate != null)
            {
                loginDelegate(true, "Login was successful!");
            }

            // This call sets cachePermissionCallback to null, replacing any callback a pending
            // PostActivityFeed had stored.
            CachePermissions();
        }
    }

    private void CachePermissions(Action callback = null)
    {
        cachePermissionCallback = callback;
        APICall("me/permissions", Facebook.HttpMethod.GET, onPermissionsCallback);
    }

    private string GetPermissionsCSV()
    {
        return string.Join(", ", permissions);
    }

    private void onInitComplete()
    {
        Debug.Log("[FacebookHelper] UserId:" + FB.UserId + " IsLoggedIn:" + FB.IsLoggedIn);
        if (initCallBack != null)
        {
            initCallBack();
        }
    }

    void onHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Game time stops while the SDK hides the game and resumes when it is shown again.
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    #endregion

}
