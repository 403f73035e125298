/*
 * Shows a Unity Monetization rewarded video so the player can continue a lost run. InitAds clears
 * the flags and starts WaitForAd, which fetches the placement and shows it with FinishCallback
 * registered; PlayAds then sets _playerSeeingAd. When the application resumes, OnApplicationPause
 * reads isVideoSeen, which only a finished video sets, and either continues the run or ends it,
 * then clears both flags. One instance survives scene loads, and later copies destroy themselves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;
using DG.Tweening;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    [Header("UI Params")]
    public Text CountdownText;
    public Button SkipButton;
    public GameObject WaitScreen;
   
    private float _countineCountdown;
    private Coroutine _continueCoroutine;



    [Header("Monetization Params")]
    public string gameIdAndroid = "YOUR_ANDROID_GAME_ID";
    public string gameIdIOS = "YOUR_IOS_GAME_ID";
    public string placementId = "rewardedVideo";
    public bool testMode = true;

    /// <summary>
    /// Set once the ad is shown; checked on resume to tell that the pause came from the ad.
    /// </summary>
    private bool _playerSeeingAd;
    /// <summary>
    /// Set only by a finished video; a skipped one leaves it false, so the run ends on resume.
    /// </summary>
    private bool isVideoSeen;
    private ShowAdCallbacks adsCallBacks;

    public bool PlayerSeeingAd
    {
        get { return _playerSeeingAd; }
    }
    void Awake()
    {
        if (Instance == null)
        {
            //first run, set the instance
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

    }

    // Use this for initialization
    void Start()
    {
        // Only the Android game id is passed here.
        Monetization.Initialize(gameIdAndroid, testMode);

        InitAdBool();
        if (Debug.isDebugBuild)
        {
            Debug.Log("id: " + gameIdAndroid + "test: " + testMode);
        }
    }


    private void Update()
    {
        // Polled every frame so the continue button is enabled only while the placement is ready.
        UiManager.Instance.AdButton.interactable = IsAdsReady();

    }

    void OnApplicationPause(bool focus)
    {
        // Unity passes false when the app resumes, so this branch runs on return from the ad.
        if (!focus)
        {
            if (_playerSeeingAd)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("_player seeing ad " + isVideoSeen);
                }
                if (isVideoSeen)
                {
                    GameManager.Instance.Continue();
                    UiManager.Instance.CloseAdsPanel();
                }
                else
                {
                    GameManager.Instance.SetGameOver();
                    UiManager.Instance.GameOver.text = LocalizationManager.instance.GetLocalizedValue("gameover");
                }
                InitAdBool();

            }
        }
    }

    public void InitAds()
    {
        InitAdBool();
        StartCoroutine(WaitForAd());
    }

    public bool IsAdsReady()
    {
        return Monetization.IsReady(placementId);
    }

    public void Skip()
    {
        StopCoroutine(_continueCoroutine);
        GameManager.Instance.DoOver();
    }
    void InitAdBool()
    {
        _playerSeeingAd = false;
        isVideoSeen = false;
    }

    IEnumerator WaitForAd()
    {
        ApiManager.Instance.OpenLoadingScreen();
        // A zero wait still yields and resumes on a later frame, so the loading screen shows for a
        // frame.
        yield return new WaitForSeconds(0);
        ApiManager.Instance.CloseLoadingScreen();



        ShowAdPlacementContent ad = null;

        // The cast gives null when no content is available or the placement is not a show-ad one;
        // both cases end the run with a "noads" popup.
        ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            adsCallBacks.finishCallback = FinishCallback;
            PlayAds(ad);
        }
        else
        {
            PanelPopup.Instance.Open(LocalizationManager.instance.GetLocalizedValue("noads"));
            GameManager.Instance.SetGameOver();
            UiManager.Instance.GameOver.text = LocalizationManager.instance.GetLocalizedValue("gameover");
        }
    }

    void PlayAds(ShowAdPlacementContent ad)
    {
        UiManager.Instance.StopContinueAdsRoutine();
        ad.Show(adsCallBacks);
        if (Debug.isDebugBuild)
        {
            Debug.Log("_player seeing ad "+PlayerSeeingAd);
        }

        // Set after Show so the resume handler treats the following pause as the ad.
        _playerSeeingAd = true;
    }

    void FinishCallback(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            isVideoSeen = true;
        }
        else if (result == ShowResult.Failed)
        {
            // A failed video ends the run at once; a skipped one does nothing here, and the resume
            // handler ends the run instead.
            PanelPopup.Instance.Open(LocalizationManager.instance.GetLocalizedValue("noads"));
            GameManager.Instance.SetGameOver();
            UiManager.Instance.GameOver.text = LocalizationManager.instance.GetLocalizedValue("gameover");
        }
    }
}
