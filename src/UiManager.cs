/*
 * Drives the game's canvas: it writes the time, jump and skin texts and plays the toast, shop and
 * game-over animations. It also runs the continue countdown on the ads panel, which ends the run
 * unless StopContinueAdsRoutine interrupts it. Other scripts reach it through the static Instance,
 * which holds the last UiManager to awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoBehaviour
{
    public static UiManager Instance;

    [Header("Texts")]
    public Text TimeText;
    public Text JumpText;
    public Text GameOver;
    public Text SkinName;
    public Text SkinJumps;
    public Text ToastText;
    public Text ContinueText;

    [Header("Buttons")]
    public Button AdButton;
    public Button BuyAll;
    public Button SelectButton;

    [Header("Panels")]
    public GameObject AdsPanel;
    public GameObject GameOverPanel;
    public Animation Toast;
    public Animator CanvasAnim;

    public int ContinueTime = 5;

    private bool continueStopped;

    void Awake()
    {
        Instance = this;
    }

    public void ShowTime(string time)
    {
        TimeText.text = time;
    }

    public void ShowJump(string jump)
    {
        JumpText.text = jump;
    }

    public void PlayToast(string name = "")
    {
        ToastText.text = name;
        Toast.Play("Toast");
    }

    public void SetSkinInfo(Achievement skin)
    {
        SkinName.text = skin.name;
        // Shows the required jumps as JumpToAchieve scaled by AchievementManager's rate; 10 jumps
        // at a rate of 3 shows 30.
        SkinJumps.text = (skin.JumpToAchieve * AchievementManager.Instance.rate).ToString();
    }

    public void SetSelectButton(bool interactable)
    {
        SelectButton.interactable = interactable;
    }

    public void Shake()
    {
        SelectButton.GetComponent<Animator>().Play("Shake");
    }

    public void OpenShop()
    {
        CanvasAnim.Play("OpenShop");
        // The buy-all button is re-evaluated from AchievementManager each time the shop opens.
        BuyAll.interactable = AchievementManager.Instance.TestButtonBuy();
    }

    public void CloseShop()
    {
        CanvasAnim.Play("CloseShop");
    }

    /// <summary>
    /// Counts ContinueTime seconds down on the ads panel. Unless StopContinueAdsRoutine is called
    /// meanwhile, the run then ends as it does when no ad can be offered.
    /// </summary>
    public IEnumerator OpenAdsPanel()
    {
        // Resetting the flag here keeps a stop left over from an earlier countdown from ending
        // this one at once.
        continueStopped = false;
        AdsPanel.SetActive(true);
        // With ContinueTime 5 it shows 5, 4, 3, 2, 1, one per second. A stop takes effect at the
        // next loop check, and a ContinueTime of 0 or less goes straight to game over.
        for (int i = ContinueTime; i > 0 && !continueStopped; i--)
        {
            ContinueText.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        // Checked again because the loop may have ended through the flag rather than by running
        // out.
        if (!continueStopped)
        {
            GameManager.Instance.GameOverNoContinue();
            GameOver.text = LocalizationManager.instance.GetLocalizedValue("gameover");
            OpenGameOverPanel();
        }
    }

    public void StopContinueAdsRoutine()
    {
        continueStopped = true;
    }

    public void CloseAdsPanel()
    {
        AdsPanel.SetActive(false);
    }

    /// <summary>
    /// Switches the panels directly, unlike OpenGameOverPanel, which plays the GameOver animation.
    /// </summary>
    public void SetGameOverPanel()
    {
        AdsPanel.SetActive(false);
        GameOverPanel.SetActive(true);
    }

    public void OpenGameOverPanel()
    {
        CanvasAnim.Play("GameOver");
    }
}
