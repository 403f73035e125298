/*
 * Tracks which skins (Achievement entries) are unlocked and stores the flags and the selected skin
 * index in PlayerPrefs. It also unlocks every skin after a validated in-app purchase. Awake loads
 * the flags and writes them straight back, so every entry has a stored key. CheckAchievement
 * unlocks entries by the player's best jump count, and UnlockAll sends the store receipt through
 * PanelBuy and calls Unlock on success. The skin browser moves currentSkin with GetNextSkin and
 * GetPreviousSkin, which change only the in-memory index; only SetSkin writes the choice back to
 * prefs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;
    public List<Achievement> achList;
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription =  "subscription";
    public Material LockedMat;
    GooglePlayReceipt google;
    AppleInAppPurchaseReceipt apple;

    /// <summary>
    /// Index into achList; Save and GetCurrentSkin refresh it from the "CurrentSkin" pref, and the
    /// next and previous browsers move it.
    /// </summary>
    public int currentSkin;
    int index;
    /// <summary>
    /// Multiplier on each entry's JumpToAchieve; with rate 10, an entry needing 5 unlocks at a best
    /// count of 50.
    /// </summary>
    public int rate=10;

    string appIdentifier = "com.lormetra.frog";
    public string env = "dev";

    void Awake()
    {
        Instance = this;
        Load();
        Save();
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CheckAchievement()
    {
        foreach (Achievement item in achList)
        {
            // Already achieved entries are skipped, so each toast plays at most once.
            if (GameManager.Instance.bestJumpCount >= item.JumpToAchieve * rate && !item.isAchieved)
            {
                // Unlocks found before a run starts are recorded silently, with no toast.
                if(GameManager.Instance.gameState != GameState.BeforeStart)
                {
                    UiManager.Instance.PlayToast(item.name);
                }
                item.isAchieved = true;
            }
        }
        Save();
    }


    public void UnlockAll(Product product)
    {
        ApiManager.Instance.OpenLoadingScreen();

        google = null;
        apple = null;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        IPurchaseReceipt[] iPurchaseReceipts = validator.Validate(product.receipt);

        // After the loop, google and apple hold the casts of the last receipt in the array.
        foreach (var p in iPurchaseReceipts)
        {
            google = p as GooglePlayReceipt;
            if (null != google)
            {
            }

            apple = p as AppleInAppPurchaseReceipt;
            if (null != apple)
            {
            }
        }

        // Builds the JSON receipt by hand from the package name, product id and Google purchase
        // token; the request wrapping it names the pack and the OS.
        var receipt = "{\"packageName\":\"" + appIdentifier + "\",\"productId\":\"" + product.definition.id + "\",\"purchaseToken\":\"" + google.purchaseToken + "\"}";

        var request = "{\"name\":\"skins_pack_1\",\"receipt\":" + receipt + ",\"os\":\"android\"}";

        PanelBuy.Instance.Buy(request, (res) =>
        {
            if (res.error.code == ResponseCode.OK)
            {
                UiManager.Instance.PlayToast();
                Unlock();

            }
            else
            {
                PanelPopup.Instance.Open(LocalizationManager.instance.GetLocalizedValue("internetconn"));
            }
            // Closes the loading screen opened above on both success and error.
            ApiManager.Instance.CloseLoadingScreen();

        });
    }

    public void Unlock()
    {
        // Flags the pack as bought in prefs and on PanelBuy, then unlocks and stores every entry.
        PlayerPrefs.SetFloat("isBought", 1);
        PanelBuy.Instance.isBought = true;
        foreach (Achievement item in achList)
        {
            item.isAchieved = true;
            PlayerPrefs.SetInt(item.name, 1);
        }
        PlayerPrefs.SetFloat("isBought", 1);
        // Reapplies the current skin so its locked grey tint is replaced.
        PlayerController.Instance.SetSkin(PlayerController.Instance.currentSkin);

        UiManager.Instance.BuyAll.interactable = false;
    }

    public void CheckError(Product p, PurchaseFailureReason reason)
    {
        print(reason);
        // A duplicate transaction is treated as an earlier purchase, so the receipt is validated
        // and the unlock retried; other failures only close the loading screen.
        if (reason == PurchaseFailureReason.DuplicateTransaction)
        {
            Debug.LogError("check error");
            UnlockAll(p);
        }
        else
        {
            ApiManager.Instance.CloseLoadingScreen();
        }
    }

    void Save()
    {
        foreach (Achievement item in achList)
        {
            PlayerPrefs.SetInt(item.name, item.isAchieved ? 1 : 0);
        }

        // Also refreshes currentSkin from prefs, defaulting to 0.
        currentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);
    }

    internal bool TestButtonBuy()
    {
        // True while at least one entry is still locked; false for an empty list.
        bool b = false;
        foreach (Achievement item in achList)
        {
            if (!item.isAchieved)
            {
                b= true;
            }
        }

        return b;
    }

    void Load()
    {
        foreach (Achievement item in achList)
        {
            item.isAchieved = (PlayerPrefs.GetInt(item.name, 0) == 1) ? true : false;
        }
    }

    internal void SetSkin(string name)
    {
        // Stores the position of the first entry whose name matches.
        index = achList.FindIndex(x => name == x.name);
        PlayerPrefs.SetInt("CurrentSkin", index);
    }

    internal Achievement GetCurrentSkin()
    {
        currentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);
        return achList[currentSkin];
    }

    internal Achievement GetNextSkin()
    {
            // Wraps forward: with 5 entries, index 4 becomes 0.
            currentSkin = (currentSkin + 1) % achList.Count;
        

        return achList[currentSkin];
    }

    internal Achievement GetPreviousSkin()
    {

            // Wraps backward: with 5 entries, index 0 gives -1 + 5 = 4, while index 3 gives 2.
            currentSkin = (currentSkin - 1 >= 0) ? (currentSkin - 1) % achList.Count : currentSkin - 1 + achList.Count;
        

        return achList[currentSkin];
    }
}
