/*
 * Singleton that talks to the game's web API. It keeps the player's access and refresh tokens in
 * PlayerPrefs, sends GET and JSON POST requests through coroutines, and shows a loading overlay
 * while work is pending. Init runs at Start: with no stored access token it registers a new
 * player, otherwise it fetches the player's info and passes nickname, floos and score to PanelBuy.
 * Each public endpoint method starts Get or Post, which hide the overlay when the reply arrives
 * and pass the request to the endpoint's own callback only when the body reports OK or Check lets
 * it through. For certain error sub-codes, Check refreshes or deletes the tokens, reruns Init and
 * calls GameManager.DoOver, and the caller's callback is not invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

public class ApiManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static ApiManager Instance;

    #region Service
    /// <summary>
    /// Each URL is Uri + version + endpoint + appId. The default appId begins with "?" and so
    /// starts the query string, which is why the paged Get adds its parameters with "&amp;".
    /// </summary>
    [Header("Service")]
    public string Uri = "http://game-api.example:9006/swr/api";
    public string version = "/v1";
    public string appId = "?YOUR_APP_ID";
    #endregion

    #region Connexion
    [Header("Connexion")]
    public bool Connected;
    [SerializeField]
    private GameObject Loading;
    #endregion

    #region Get End Points
    /// <summary>
    /// getInfos has no default here, and neither do postRegister and postAuth, so their values come
    /// from the inspector. If one is left empty, its request goes to Uri + version + appId alone.
    /// </summary>
    [Header("Get End Points")]
    public string getInfos;
    public string getLeaderboard = "/leaderboard";
    public string getItems = "/items";
    public string getAchievements = "/achievements";
    #endregion

    #region Post End Points
    [Header("Post End Points")]
    public string postRegister;
    public string postAuth;
    public string postRefreshToken = "/player/refresh_token";
    public string postConnect = "/player/connect";
    public string postEditNickname = "/player/nickname";
    public string postSetupDevice = "/player/setup_device";
    public string postBuyFloos = "/player/buy_floos";
    public string postEndSession = "/session/end";
    public string postBuyItem = "/item/buy";
    public string postApplyItem = "/item/apply";
    public string postConsumeItem = "/item/consume";
    public string postSyncAchievment = "/achievement/sync";
    public string postSyncPlayer = "/player/sync";
    public string postClaimAchievment = "/achievement/claim";
    #endregion

    #region Headers
    /// <summary>
    /// Header name only. Get and Post put the raw access token in it as the value, with no scheme
    /// prefix.
    /// </summary>
    string authorization = "Authorization";
    #endregion

    #region Tokens
    /// <summary>
    /// Both tokens are stored under the keys below. An empty access token is how Init tells that no
    /// player is registered yet.
    /// </summary>
    [SerializeField]
    public string accessToken = string.Empty;
    public string refreshToken = string.Empty;
    string accessTokenKey = "access_Token";
    string refreshTokenKey = "refresh_Token";

    public string AccessToken {
        get { return accessToken; }
    }
    public string RefreshToken {
        get { return refreshToken; }
    }
    #endregion

    #region Time Wait
    public int timeout = 5;
    #endregion

    #region PlayerPrefs
    string DeviceIdKey = "device_id";
    string DeviceOsKey = "device_os";
    #endregion
    string androidOs = "android";
    string iOS = "ios";

    /// <summary>
    /// Keeps one manager alive across scene loads so the tokens and running coroutines survive
    /// scene changes.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // The overlay stays up until the first reply arrives in Get or Post, which call
        // CloseLoadingScreen.
        Loading.SetActive(true);
        LoadToken();
        if (accessToken == string.Empty)
        {
            Register((Response r) => {
                if (r.error.code == ResponseCode.OK)
                {
                }
            });
        }
        else
        {
            GetInfos((Response r) => {
                if (r.error.code == ResponseCode.OK)
                {
                    // Owning any item at all marks the purchase as done and unlocks an
                    // achievement.
                    if (r.data.value.items.Length > 0)
                    {
                        PanelBuy.Instance.isBought = true;
                        AchievementManager.Instance.Unlock();
                    }

                    // The "connectfb" flag is stored as a float. A value of 1 makes the last
                    // UpdatePlayerInfo argument true.
                    if (PlayerPrefs.GetFloat("connectfb", 0) == 1)
                    {
                        PanelBuy.Instance.UpdatePlayerInfo(r.data.value.nickname, r.data.value.floos, r.data.value.score,true);
                    }
                    else
                    {
                        PanelBuy.Instance.UpdatePlayerInfo(r.data.value.nickname, r.data.value.floos, r.data.value.score,false);
                    }
                }
            });
        }
    }

    public void OpenLoadingScreen()
    {
        // If using the cached overlay reference throws, the overlay is found again as the first
        // child of the object tagged "Loading", and that result is cached for later calls.
        try
        {
            Loading.SetActive(true);
        }
        catch(Exception e)
        {
            Loading = GameObject.FindGameObjectWithTag("Loading").transform.GetChild(0).gameObject;
            Loading.SetActive(true);
        }

    }

    public void CloseLoadingScreen()
    {
        try
        {
            Loading.SetActive(false);
        }
        catch (Exception e)
        {
            Loading = GameObject.FindGameObjectWithTag("Loading").transform.GetChild(0).gameObject;
            Loading.SetActive(false);
        }
    }
    /// <summary>
    /// Posts a body such as
    /// {"device_id":"abc","device_os":"android","osigPlayerId":"p1","props":[{"key":"app","value":"swamp_run"}]}.
    /// The callback runs only when the reply parses and reports OK.
    /// </summary>
    internal void SetupDevice(string playerId, string deviceid, UnityAction<Response> callback)
    {
        string deviceos = string.Empty;
        #region PlatfomIdentifier
        // Whatever the platform, the device OS is set to the Android value here.
        deviceos = androidOs;
        #endregion
        string data = @"{" +
                      "\"" + DeviceIdKey + "\":" + "\"" + deviceid + "\"," +
                      "\"" + DeviceOsKey + "\":" + "\"" + deviceos + "\"," +
                      @"""osigPlayerId"":" + "\"" + playerId + "\"," +
                      "\"props\":[" +
                      @"{""key"":""app"",""value"":""swamp_run""}" +
                      @"]" +
                      "}";
        StartCoroutine(Post(postSetupDevice, data, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            if (response.error.code == ResponseCode.OK)
            {
                callback(response);
            }
        }));
    }

    /// <summary>
    /// Sends {"refresh_Token":"&lt;token&gt;"}. On OK it replaces and saves both tokens. In either
    /// case the callback gets the raw request, so Check can read the result itself.
    /// </summary>
    public void Refresh(UnityAction<UnityWebRequest> callback)
    {
        StartCoroutine(Post(postRefreshToken, @"{""" + refreshTokenKey + @""":""" + refreshToken + @"""}", (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            if (response.error.code == ResponseCode.OK)
            {
                accessToken = response.data.value.accessToken;
                refreshToken = response.data.value.refreshToken;
                SaveToken();
                callback(www);
            }
            else
            {
                callback(www);
            }
        }));
    }

    /// <summary>
    /// Posts an empty JSON object and sends no Authorization header, because Post skips that header
    /// while the token is empty. The new tokens are saved before the callback runs.
    /// </summary>
    public void Register(UnityAction<Response> callback)
    {
        StartCoroutine(Post(postRegister, "{}", (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null)
                return;
            if (response.error.code == ResponseCode.OK)
            {
                accessToken = response.data.value.accessToken;
                refreshToken = response.data.value.refreshToken;
                SaveToken();
            }
            callback(response);
        }));
    }

    /// <summary>
    /// The caller provides the JSON body. Any reply that parses reaches the callback, whatever its
    /// error code.
    /// </summary>
    public void Connect(string body, UnityAction<Response> callback)
    {
        StartCoroutine(Post(postConnect, body, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            if (response.error.code == ResponseCode.OK)
            {

            }
            callback(response);
        }));
    }

    public void SyncPlayer(string body, UnityAction<Response> callback)
    {
        StartCoroutine(Post(postSyncPlayer, body, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            callback(response);
        }));
    }

    /// <summary>
    /// The callback runs before the null check, so it can receive a null Response when the body
    /// does not parse.
    /// </summary>
    public void BuyItem(string body, UnityAction<Response> callback)
    {
        StartCoroutine(Post(postBuyItem, body, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            callback(response);
            if (response == null) return;

        }));
    }

    public void EditNickname(string body, UnityAction<Response> callback)
    {
        StartCoroutine(Post(postEditNickname, body, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            callback(response);
        }));
    }

    public void GetInfos(UnityAction<Response> callback)
    {
        StartCoroutine(Get(getInfos, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            if (response.error.code == ResponseCode.OK)
            {

            }
            callback(response);
        }));
    }

    /// <summary>
    /// For example, index 2 and size 20 request the leaderboard endpoint with
    /// "&amp;page_index=2&amp;page_size=20" added after appId.
    /// </summary>
    public void GetLeaderBoard(int p_index, int p_size, UnityAction<Response> callback)
    {
        StartCoroutine(Get(getLeaderboard, p_index, p_size, (UnityWebRequest www) =>
        {
            Response response = Response.Deserlize(www.downloadHandler.text);
            if (response == null) return;
            if (response.error.code == ResponseCode.OK)
            {

            }
            callback(response);
        }));
    }

    IEnumerator Get(string requestNode, int page_index, int page_size, UnityAction<UnityWebRequest> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(Uri + version + requestNode + appId + "&page_index=" + page_index + "&page_size=" + page_size))
        {
            // Unlike Post, the GET helpers send the Authorization header even when the token is
            // empty.
            www.SetRequestHeader(authorization, AccessToken);
            yield return www.SendWebRequest();
            CloseLoadingScreen();
            // Debug builds log the endpoint and HTTP status with LogError, so successful calls
            // also show up as errors in the console.
            if (Debug.isDebugBuild)
            {
                Debug.LogError(requestNode + "  \n" + www.responseCode);
            }
            // Transport or HTTP failures go to Check together with the parsed body, which can
            // decide to refresh the tokens or reset the player.
            if (www.isNetworkError
                || www.isHttpError)
            {

                Response res = Response.Deserlize(www.downloadHandler.text);
                Check(callback, www, res);
            }
            else
            {
                Response res = Response.Deserlize(www.downloadHandler.text);
                // A 2xx reply whose body carries a non-OK code also goes through Check. Only OK
                // replies reach the callback directly.
                if (res.error.code == ResponseCode.OK)
                {
                    callback(www);
                }
                else
                {
                    Check(callback, www, res);
                }

            }
        }
    }

    IEnumerator Get(string requestNode, UnityAction<UnityWebRequest> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(Uri + version + requestNode + appId))
        {
            www.SetRequestHeader(authorization, AccessToken);
            yield return www.SendWebRequest();
            CloseLoadingScreen();
            if (Debug.isDebugBuild)
            {
                Debug.LogError(requestNode + "  \n" + www.responseCode);
            }
            if (www.isNetworkError
                || www.isHttpError)
            {

                Response res = Response.Deserlize(www.downloadHandler.text);
                Check(callback, www, res);
            }
            else
            {
                Response res = Response.Deserlize(www.downloadHandler.text);
                if (res.error.code == ResponseCode.OK)
                {
                    callback(www);
                }
                else
                {
                    Check(callback, www, res);
                }

            }
        }
    }

    IEnumerator Post(string requestNode, string Body, UnityAction<UnityWebRequest> callback)
    {
        // UnityWebRequest.Put attaches the body as a raw UTF-8 upload. Changing the method
        // afterwards sends that same body as a POST.
        using (UnityWebRequest www = UnityWebRequest.Put(Uri + version + requestNode + appId, Body))
        {
            www.method = "POST";
            www.SetRequestHeader("Content-Type", "application/json");
            // The Authorization header is added only once a token exists, so registration goes out
            // without it.
            if (!string.IsNullOrEmpty(AccessToken))
            {
                www.SetRequestHeader(authorization, AccessToken);
            }
            yield return www.SendWebRequest();
            CloseLoadingScreen();
            if (Debug.isDebugBuild)
            {
                Debug.LogError(requestNode + "  \n" + www.responseCode);
            }
            if (www.isNetworkError
                || www.isHttpError)
            {

                Response res = Response.Deserlize(www.downloadHandler.text);
                Check(callback, www, res);
            }
            else
            {
                Response res = Response.Deserlize(www.downloadHandler.text);
                if (res.error.code == ResponseCode.OK)
                {
                    callback(www);
                }
                else
                {
                    Check(callback, www, res);
                }

            }
        }
    }

    /// <summary>
    /// The popups are shown only when CheckInternet reports a connection. The overlay is hidden in
    /// every case.
    /// </summary>
    public void CheckError(UnityWebRequest www)
    {
        Response res = Response.Deserlize(www.downloadHandler.text);
        if (!CheckInternet.Instance.CheckConnexion())
        {
        }
        else
        {
            if (res.error.code == ResponseCode.Server)
            {
                PanelPopup.Instance.Open("Internal server error try later");
            }
            if (res.error.code == ResponseCode.NotAuthorized)
            {
                PanelPopup.Instance.Open("You are not authorized to use this endpoint"+ res.error.description);
            }
        }
        Loading.SetActive(false);
    }

    void Check(UnityAction<UnityWebRequest> callback, UnityWebRequest www, Response res)
    {
        // A body containing "{" is treated as JSON with an error sub-code. Anything else is passed
        // straight to the callback.
        if (www.downloadHandler.text.Contains("{"))
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Check");
            }
            // Sub-code 401003 starts a token refresh. Whether it succeeds or fails, Init runs
            // again and the game is ended through DoOver. On failure the tokens are deleted first,
            // so Init registers a new player.
            if (res.error.subCode == 401003)
            {
                Refresh((UnityWebRequest e) =>
                {
                    Response r = Response.Deserlize(e.downloadHandler.text);
                    if (r.error.code == ResponseCode.OK)
                    {
                        Init();
                        GameManager.Instance.DoOver();
                    }
                    else
                    {
                        DeleteToken();
                        Init();
                        GameManager.Instance.DoOver();
                    }
                });
            }
            else if (res.error.subCode == 401004 || res.error.subCode == 401005)
            {
                // For sub-codes 401004 and 401005 the tokens are dropped and the player is
                // registered again. The original callback is never called.
                DeleteToken();
                Init();
                GameManager.Instance.DoOver();
            }
            else
            {
                // Any other error is handed to the endpoint's callback, so the endpoint can
                // inspect the error code itself.
                callback(www);
            }
        }
        else
        {
            callback(www);
        }
    }

    public void SaveToken()
    {
        PlayerPrefs.SetString(accessTokenKey, accessToken);
        PlayerPrefs.SetString(refreshTokenKey, refreshToken);
        // Save writes to storage at once instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void DeleteToken()
    {
        PlayerPrefs.DeleteKey(accessTokenKey);
        PlayerPrefs.DeleteKey(refreshTokenKey);
        // Clearing the in-memory copies as well means the next Init takes the Register path.
        accessToken = string.Empty;
        refreshToken = string.Empty;
        PlayerPrefs.Save();
    }

    public void LoadToken()
    {
        // Missing keys give empty strings, which Init treats as having no player.
        accessToken = PlayerPrefs.GetString(accessTokenKey, string.Empty);
        refreshToken = PlayerPrefs.GetString(refreshTokenKey, string.Empty);
    }
}
