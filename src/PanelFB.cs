/*
 * Opens or closes a panel by animation. Each call acts only when the current state allows it, so a
 * repeated Open or Close does not replay the clip.
 */
using UnityEngine;

public class PanelFB : MonoBehaviour
{
    public static PanelFB Instance;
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


    public void Close()
    {
        if (MyState == PanelState.Open)
        {
            MyAnim.Play("Close");
            MyState = PanelState.Closed;
        }
      
    }
}
