// Stand-in for the in-game web view plug-in (WebViewObject), a renderer that is not rebuilt here:
// it keeps its page and visibility, and tells the host when they change.
using UnityEngine;
using UnityStandIn;

public class WebViewObject : MonoBehaviour
{
    string url;

    public void Init()
    {
    }

    public void LoadURL(string url)
    {
        this.url = url;
        Engine.Events.Add("web view page: " + url);
    }

    public void SetVisibility(bool visible)
    {
        Engine.Events.Add("web view " + (visible ? "shown: " + url : "hidden"));
    }
}
