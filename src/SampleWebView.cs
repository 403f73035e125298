/*
 * Shows a web view of Url and hides it again. The WebViewObject is created and initialised on the
 * first ON call and reused after that; Off only hides it.
 */
using UnityEngine;

public class SampleWebView : MonoBehaviour
{
    public static SampleWebView Instance;
    public string Url;

    private WebViewObject webViewObject;

    void Awake()
    {
        Instance = this;
    }

    public void ON()
    {
        if (webViewObject == null)
        {
            webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
            webViewObject.Init();
        }
        webViewObject.LoadURL(Url);
        webViewObject.SetVisibility(true);
    }

    public void Off()
    {
        if (webViewObject != null)
        {
            webViewObject.SetVisibility(false);
        }
    }
}
