/*
 * The purchase panel, reached through the static Instance. Open and Close play their animation
 * only when isOpen actually changes, so repeated calls do nothing. Buy passes the request on to
 * ApiManager. UpdatePlayerInfo fills the nickname and currency labels, hands the score to
 * GameManager, and switches the language panel's account label between two keys, setting both its
 * text and its LocalizedText key so later refreshes agree.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelBuy : MonoBehaviour
{
    public static PanelBuy Instance;
    public bool isBought;
    public bool isOpen;
    public Animation MyAnim;
    public Text Nickname;
    public Text Floos;

    void Awake()
    {
        Instance = this;
    }

    public void Open()
    {
        if (!isOpen)
        {
            MyAnim.Play("Open");
            isOpen = true;
        }
    }

    public void Close()
    {
        if (isOpen)
        {
            MyAnim.Play("Close");
            isOpen = false;
        }
    }

    public void Buy(string request, UnityAction<Response> callback)
    {
        ApiManager.Instance.BuyItem(request, callback);
    }

    public void UpdatePlayerInfo(string nickname, int floos, int score, bool connected)
    {
        Nickname.text = nickname;
        Floos.text = floos.ToString();
        GameManager.Instance.UpdateScore(score);

        string key = connected ? "facebookoff" : "facebook";
        PanelLang.Instance.face.text = LocalizationManager.instance.GetLocalizedValue(key);
        PanelLang.Instance.face.GetComponent<LocalizedText>().key = key;
    }
}
