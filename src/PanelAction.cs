/*
 * Toggles a panel between open and closed by playing its "Open" or "Close" animation. Close does
 * nothing when the panel is already closed.
 */
using UnityEngine;

public class PanelAction : MonoBehaviour
{
    public static PanelAction Instance;
    public PanelState MyState;
    public Animation MyAnim;

void Awake()
    {
        Instance = this;
        MyState = PanelState.Closed;
    }

    public void OpenClose()
    {
        if (MyState == PanelState.Closed)
        {
            MyState = PanelState.Open;
            MyAnim.Play("Open");
        }
        else
        {
            MyState = PanelState.Closed;
            MyAnim.Play("Close");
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
}
