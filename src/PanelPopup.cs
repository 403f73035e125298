/*
 * A popup reached through the static Instance; each Open sets the message and plays the Open
 * animation again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPopup : MonoBehaviour
{
    public static PanelPopup Instance;
    public Text Message;
    public Animation MyAnim;

    void Awake()
    {
        Instance = this;
    }

    public void Open(string message)
    {
        Message.text = message;
        MyAnim.Play("Open");
    }
}
