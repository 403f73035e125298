/*
 * Keeps the OneSignal player and device ids for this install and registers them with the game's
 * server. A single instance survives scene loads. Load restores ids and registered flags from
 * PlayerPrefs, and the subscription observer captures new ids. SetUpDevice or ForceSetUp then send
 * both ids through ApiManager and record the outcome.
 */
using OneSignalPush.MiniJSON;
using UnityEngine;

public class PushManager : MonoBehaviour {

    public static PushManager Instance;

    public string DeviceID = "none";

    public string PlayerID = "none";

    public bool PlayerIDSet;

    public bool DeviceIDSet;
	void Awake () {
		// A second copy destroys its own GameObject, leaving the first instance in place.
		if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }
        Load();
	}
    void Load()
    {
        // A flag counts as set whenever its stored string is anything other than none, which is
        // also the default for a missing key.
        PlayerIDSet = PlayerPrefs.GetString("PlayerIDSet", "none") != "none" ? true : false;
        PlayerID = PlayerPrefs.GetString("PlayerID",
         "none");

        DeviceIDSet = PlayerPrefs.GetString("DeviceIDSet", "none") != "none" ? true : false;
        DeviceID = PlayerPrefs.GetString("DeviceID",
         "none");

    }
	void Start () {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
        .HandleNotificationOpened(HandleNotificationOpened)
        .EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }
    public void SetUpDevice ()
    {
        OneSignal.subscriptionObserver += OneSignal_subscriptionObserver;
        // The observer is attached before the check, and registration runs here only when neither
        // id is marked registered.
        if (!PlayerIDSet && !DeviceIDSet)
        {
            ForceSetUp();
        }
    }
    public void ForceSetUp()
    {
        // Both ids must be known, or nothing is sent and the flags stay as they are.
        if (PlayerID != "none" && DeviceID != "none")
        {

            ApiManager.Instance.SetupDevice(PlayerID, DeviceID, (Response e) => {

                // Success marks both ids registered; any other code clears both flags, so a later
                // call can retry.
                if (e.error.code == ResponseCode.OK)
                {
                    PlayerIDSet = true;
                    DeviceIDSet = true;
                    PlayerPrefs.SetString("PlayerIDSet", "set");

                    PlayerPrefs.SetString("DeviceIDSet", "set");

                }
                else
                {
                    PlayerIDSet = false;
                    DeviceIDSet = false;
                    PlayerPrefs.SetString("PlayerIDSet", "none");

                    PlayerPrefs.SetString("DeviceIDSet", "none");
                }
            });
        }



    }
    void OneSignal_subscriptionObserver(OSSubscriptionStateChanges stateChanges)
    {
        // Only 36-character values are kept. The *IDSet keys are written only once the server
        // has registered the ids.
        if (stateChanges.to.userId.Length == 36)
        {
            PlayerID = stateChanges.to.userId;
            PlayerPrefs.SetString("PlayerID",
               stateChanges.to.userId);
        }
        if (stateChanges.to.pushToken.Length==36)
        {
            DeviceID = stateChanges.to.pushToken;
            PlayerPrefs.SetString("DeviceID",
             stateChanges.to.pushToken);
        }
    }
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
    void Update () {
		
	}
}
