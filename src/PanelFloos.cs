/*
 * Opens and closes a panel by animation, acting only on a change of state. OpenLormeTra opens a
 * fixed store listing page through Application.OpenURL.
 */
using UnityEngine;

public class PanelFloos : MonoBehaviour
{
    public static PanelFloos Instance;
    public PanelState MyState;
    public Animation MyAnim;

    void Awake()
    {
        Instance = this;
        MyState = PanelState.Closed;
    }

    public void Open()
    {
        if (MyState == PanelState.Closed)
        {
            MyAnim.Play("Open");
            MyState = PanelState.Open;
        }
        
    }

    public void OpenLormeTra()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=LORMETRA,+K.K.");
    }

    public void Close()
    {
        if (MyState == PanelState.Open)
        {
            MyAnim.Play("Close");
            MyState = PanelState.Closed;
        }

    }
}
