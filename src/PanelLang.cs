/*
 * Shows or hides a settings panel, but only before the game starts. Each time the panel opens, its
 * Facebook button label is set to match the stored connection flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelLang : MonoBehaviour
{
    public static PanelLang Instance;
    public PanelState MyState;
    public Text face;
    public Animation MyAnim;

    void Awake()
    {
        Instance = this;
        MyState = PanelState.Closed;
    }

    public void OpenClose()
    {
        // In any other game state, OpenClose does nothing.
        if(GameManager.Instance.gameState == GameState.BeforeStart)
        {
            if (MyState == PanelState.Closed)
            {

                // The flag equals 1 when connected, and the button then offers to disconnect.
                // Setting the LocalizedText key as well as the text keeps the same label when the
                // text is localized again.
                if (PlayerPrefs.GetFloat("connectfb", 0) == 1)
                {
                    face.text = LocalizationManager.instance.GetLocalizedValue("facebookoff");
                    face.GetComponent<LocalizedText>().key = "facebookoff";
                }
                else
                {
                    face.text = LocalizationManager.instance.GetLocalizedValue("facebook");
                    face.GetComponent<LocalizedText>().key = "facebook";
                }

                MyState = PanelState.Open;
                MyAnim.Play("Open");

            }
            else
            {
                MyState = PanelState.Closed;
                MyAnim.Play("Close");
            }
        }
           
    }

    public void Close()
    {
        if (MyState != PanelState.Closed)
        {
            MyState = PanelState.Closed;
            MyAnim.Play("Close");
        }

    }

    /// <summary>
    /// Both buttons only forward to FacebookManager. The label is refreshed the next time the panel
    /// opens.
    /// </summary>
    public void ConnectFB()
    {
        FacebookManager.Instance.FacebookLogin();
    }

    public void DisconnectFB()
    {
        FacebookManager.Instance.Disconnect();
    }

}
