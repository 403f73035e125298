/*
 * Tests whether the web is reachable by fetching a fixed page and treating any returned text as
 * success. Awake publishes this component in the static Instance and keeps it across scene loads.
 * CheckConnexion relies on GetHtmlFromUri returning an empty string on any exception or on a
 * status outside 200 through 298.
 */
using System.Net;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class CheckInternet : MonoBehaviour {

	public static CheckInternet Instance;

	// Use this for initialization
	void Awake () {

        Instance = this;
        DontDestroyOnLoad(this);

    }

	// Update is called once per frame
	void Update () {
		
	}

	

	public string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		try
		{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess)
				{
					using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
					{
						// Only the first 80 characters are read. All 80 slots are appended,
						// including unfilled ones, so a successful response always yields an
						// 80-character, non-empty string.
						char[] cs = new char[80];
						reader.Read(cs, 0, cs.Length);
						foreach (char ch in cs)
						{
							html += ch;
						}
					}
				}
			}
		}
		catch
		{
			return string.Empty;
		}
		return html;
	}

    
    public bool CheckConnexion()
    {
		string page = GetHtmlFromUri("http://google.com");
		if (page == string.Empty)
		{
			return false;
		}


		return true;
	}


}
