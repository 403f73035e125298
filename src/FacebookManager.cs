/*
 * Drives Facebook login and links the Facebook account to the game's backend account. Awake keeps
 * one instance across scenes and initializes the SDK. FacebookLogin starts a read-permission
 * login, and its callbacks run in the chain AuthCallback, FetchFBProfile, FetchProfileCallback.
 * That last step sends the profile to ApiManager.Connect and then refreshes player info and
 * panels. The PlayerPrefs keys "connectfb" and "merged" record whether the account is linked and
 * whether guest tokens were set aside by StoreOldAccessToken, which Disconnect uses to restore the
 * guest account.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacebookManager : MonoBehaviour {

    //Ui Element
    public Image FbButton;


    public static FacebookManager Instance;


    //FB variables
    public IDictionary<string, object> FBUserDetails { get; private set; }
    public IDictionary<string, object> FBUserPicUrl { get; private set; }



    // Use this for initialization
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

        if (!FB.IsInitialized)
        {
            // The second callback runs when the SDK hides or shows the game. Time.timeScale is set
            // to 0 while the game is hidden, freezing time-based gameplay, and back to 1 when it
            // is shown again.
            FB.Init(delegate
            {
                if (FB.IsInitialized) { FB.ActivateApp(); }

            }, delegate

            (bool isGameShown)
            {
                if (!isGameShown)
                {
                    Time.timeScale = 0;
                }
                else
                {
                    Time.timeScale = 1;
                }

            });
        }
        else
        {
            FB.ActivateApp();

        }



    }

    

    void Start () {

    }




    public void FacebookLogin()
    {
        // Any existing session is logged out first, so each call begins from a logged-out state.
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        if (FB.IsInitialized)
        {

            // "connectfb" equal to 0 means not yet linked, so a login is requested. When linked
            // (1), no login is made; the loading screen closes and PanelAction is toggled instead.
            if (PlayerPrefs.GetFloat("connectfb", 0) == 0)
            {
                var perms = new List<string>() { "public_profile", "email"};
                FB.LogInWithReadPermissions(perms, AuthCallback);
                // The loading screen stays open until a later callback closes it on success or
                // failure.
                ApiManager.Instance.OpenLoadingScreen();

            }
            else
            {
                ApiManager.Instance.CloseLoadingScreen();
                PanelAction.Instance.OpenClose();


            }


        }

    }


    void AuthCallback(ILoginResult Result)
    {

        print("Callback");
        // Success needs both an empty error and no cancellation. A cancel just closes the loading
        // screen, while a real error also shows the localized "internetconn" popup.
        if (string.IsNullOrEmpty(Result.Error) && !Result.Cancelled)
        {
            if (FB.IsLoggedIn)
            {
                FetchFBProfile();
                

            }

        }
        else
        {
            ApiManager.Instance.CloseLoadingScreen();
            if (!Result.Cancelled)
            {
                print("Cancell");
                PanelPopup.Instance.Open(LocalizationManager.instance.GetLocalizedValue("internetconn"));

            }


        }

    }


    /// <summary>
    /// Requests the fields that FetchProfileCallback reads; token_for_business is later sent as the
    /// backend id_code.
    /// </summary>
    void FetchFBProfile()
    {

        FB.API("/me?fields=id,first_name,last_name,email,token_for_business", HttpMethod.GET, FetchProfileCallback, new Dictionary<string, string>());
    }

    void GetInfo()
    {

        FB.API("/me?fields=id,first_name,last_name,email,token_for_business", HttpMethod.GET, GetInfoCallback, new Dictionary<string, string>());
    }

    /// <summary>
    /// Writes the name from FBUserDetails, not from this result, so it needs FetchProfileCallback
    /// to have stored FBUserDetails first.
    /// </summary>
    void GetInfoCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)

        {
            PlayerPrefs.SetString("Name", FBUserDetails["first_name"].ToString() + " " + FBUserDetails["last_name"].ToString());
        }
    }

    void FetchProfileCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)

        {
            FBUserDetails = result.ResultDictionary;


             // Built by string concatenation. For first name Ana and last name Li, the request
             // ends with "firstName":"Ana","lastName":"Li"}.
             string data = "{\"id_code\":\""+ FBUserDetails["token_for_business"].ToString() + "\",\"type\":\"facebook\",\"firstName\":\"" + FBUserDetails["first_name"].ToString() + "\",\"lastName\":\"" + FBUserDetails["last_name"].ToString() + "\"}";

            // Saved as "first last"; the welcome popup below reads it back with "Guest" as the
            // fallback.
            PlayerPrefs.SetString("Name", FBUserDetails["first_name"].ToString() + " " + FBUserDetails["last_name"].ToString());
            ApiManager.Instance.Connect(data, (res) => {

           

                // Three outcomes: OK links and refreshes; the "already connected" description
                // links without touching tokens; anything else logs out and marks the account
                // unlinked.
                if (res.error.code == ResponseCode.OK)
                {


                    PlayerPrefs.SetFloat("connectfb", 1);

                    // A "Connection" task or a merged player sets "merged" to 1 and leaves the
                    // current tokens untouched.
                    if (res.task.label == "Connection")
                    {
                        PlayerPrefs.SetFloat("merged", 1);
                        Debug.LogError("Connection Connection Merged");

                    } else
                    if (res.data.value.player.merged)
                    {
                        PlayerPrefs.SetFloat("merged", 1);
                        Debug.LogError("merged");
                            

                    }
                    else
                    {
                        // Must run before the tokens are replaced, otherwise the guest tokens are
                        // lost and Disconnect cannot restore them. New tokens replace the old ones
                        // only when non-empty.
                        StoreOldAccessToken();
                        if (res.data.value.accessToken != string.Empty)
                        {
                            ApiManager.Instance.accessToken = res.data.value.accessToken;
                        }
                        if (res.data.value.refreshToken != string.Empty)
                        {
                            ApiManager.Instance.refreshToken = res.data.value.refreshToken;
                        }


                        ApiManager.Instance.SaveToken();

                    }
                    


                    if (PanelFB.Instance.MyState == PanelState.Open)
                    {
                        PanelFB.Instance.Close();
                    }



                    // Reloads the player from the backend. The loading screen is closed only
                    // inside the branch where the player owns at least one item.
                    ApiManager.Instance.GetInfos((Response player) =>
                    {
                        if (player.error.code == ResponseCode.OK)
                        {
                            PanelAction.Instance.Close();

                            PanelPopup.Instance.Open(LocalizationManager.instance.GetLocalizedValue("Welcome")+" \n" + PlayerPrefs.GetString("Name","Guest"));


                            PanelBuy.Instance.UpdatePlayerInfo(player.data.value.nickname, player.data.value.floos, player.data.value.score, true);

                            if (player.data.value.items.Length > 0)
                            {
                                PanelBuy.Instance.isBought = true;

                                if (PanelBuy.Instance.isOpen)
                                {
                                    PanelBuy.Instance.Close();
                                   
                                }
                                AchievementManager.Instance.Unlock();
                                PanelLang.Instance.face.text = LocalizationManager.instance.GetLocalizedValue("facebookoff");
                                // The LocalizedText key changes too, so later re-localization
                                // keeps showing the "facebookoff" text.
                                PanelLang.Instance.face.GetComponentInParent<LocalizedText>().key = "facebookoff";

                                ApiManager.Instance.CloseLoadingScreen();

                            }

                        }
                        else
                        {

                        }

                    });




                }
                else if (res.error.description == "already connected") {

                    PlayerPrefs.SetFloat("connectfb", 1);
                    ApiManager.Instance.GetInfos((Response player) =>
                    {
                        if (player.error.code == ResponseCode.OK)
                        {
                            PanelAction.Instance.Close();
                            // This greeting uses the server nickname, not the saved "Name"
                            // preference.
                            PanelPopup.Instance.Open(LocalizationManager.instance.GetLocalizedValue("Welcome" )+ " " + player.data.value.nickname);
                            PanelBuy.Instance.UpdatePlayerInfo(player.data.value.nickname, player.data.value.floos, player.data.value.score,true);


                            if (player.data.value.items.Length > 0)
                            {
                                PanelBuy.Instance.isBought = true;

                                if (PanelBuy.Instance.isOpen)
                                {
                                    PanelBuy.Instance.Close();

                                }

                                AchievementManager.Instance.Unlock();
                                PanelLang.Instance.face.text = LocalizationManager.instance.GetLocalizedValue("facebookoff");
                                PanelLang.Instance.face.GetComponentInParent<LocalizedText>().key = "facebookoff";
                                ApiManager.Instance.CloseLoadingScreen();

                            }

                        }


                    });



                } else
                {

                    // Clears the link so the next FacebookLogin attempts a fresh login.
                    FB.LogOut();
                    PlayerPrefs.SetFloat("connectfb", 0);

                    ApiManager.Instance.CloseLoadingScreen();
                }

            });


        }
        else
        {

            // A failed profile request resets the same way as a rejected link.
            ApiManager.Instance.CloseLoadingScreen();
            FB.LogOut();
            PlayerPrefs.SetFloat("connectfb", 0);

         }

    }


    /// <summary>
    /// Everything except the final DoOver needs network. Without it, the scene is just reloaded and
    /// the link and PlayerPrefs are kept.
    /// </summary>
    public void Disconnect()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {

            if (PlayerPrefs.GetFloat("merged", 0) == 0)
            {

                // The guest tokens must be read before DeleteAll, which erases their keys.
                // SaveToken runs after the wipe.
                ApiManager.Instance.accessToken = PlayerPrefs.GetString("gestaccessTokenKey");
                ApiManager.Instance.refreshToken = PlayerPrefs.GetString("gestrefreshTokenKey");

                PlayerPrefs.DeleteAll();
                ApiManager.Instance.SaveToken();
                
                ApiManager.Instance.GetInfos((r) =>
                {
                    if (r.error.code == ResponseCode.OK)
                    {
                        if (r.data.value.items.Length > 0)
                        {
                            PanelBuy.Instance.isBought = true;
                            AchievementManager.Instance.Unlock();

                        }

                        PanelBuy.Instance.UpdatePlayerInfo(r.data.value.nickname, r.data.value.floos, r.data.value.score,false);

                    }
                });

            }
            else
            {

                // Merged accounts have no guest tokens to restore, so the local best is cleared
                // and a new account is registered.
                PlayerPrefs.DeleteAll();
                GameManager.Instance.bestJumpCount = 0;
                ApiManager.Instance.Register((r) =>
                {
                    if (r.error.code == ResponseCode.OK)
                    {

                        if (r.data.value.items.Length > 0)
                        {
                            PanelBuy.Instance.isBought = true;
                            AchievementManager.Instance.Unlock();

                        }

                        PanelBuy.Instance.UpdatePlayerInfo(r.data.value.nickname, r.data.value.floos, r.data.value.score, false);

                    }
                });
            }


            // Runs for both branches, resetting the link flag, the button label and its
            // localization key, then ending the SDK session.
            PlayerPrefs.SetFloat("connectfb", 0);

            PanelLang.Instance.face.text = LocalizationManager.instance.GetLocalizedValue("facebook");
            PanelLang.Instance.face.GetComponentInParent<LocalizedText>().key = "facebook";
            FB.LogOut();
        }

        // Reloads the active scene whether or not the network branch ran; the requests above may
        // still be pending when this happens.
        GameManager.Instance.DoOver();
    }


    /// <summary>
    /// Besides the guest tokens, stores the current best as "oldscore" and sets "merged" to 0. With
    /// "merged" at 0, Disconnect takes the restore path.
    /// </summary>
    public void StoreOldAccessToken()
    {
        PlayerPrefs.SetString("gestaccessTokenKey", ApiManager.Instance.accessToken);
        PlayerPrefs.SetString("gestrefreshTokenKey", ApiManager.Instance.refreshToken);
        Debug.LogError(GameManager.Instance.bestJumpCount);
        PlayerPrefs.SetFloat("oldscore", GameManager.Instance.bestJumpCount);
        PlayerPrefs.SetFloat("merged", 0);
    }

    /// <summary>
    /// Reports only the SDK session, not the "connectfb" link flag.
    /// </summary>
    public bool CheckFbConnexion()
    {
        if (FB.IsLoggedIn)
        {

            return true;
        }
        return false;
    }


}
