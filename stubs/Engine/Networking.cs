// Stand-in for the Unity engine's web requests (UnityEngine.Networking): real HTTP through
// HttpClient. The request is sent when SendWebRequest is called and is done when the coroutine that
// waits on it resumes. With the device offline, or a refused connection, it is a network error with
// empty text.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityStandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url, body;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string method;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode;
        public bool isNetworkError;

        UnityWebRequest(string url, string method, string body)
        {
            this.url = url;
            this.method = method;
            this.body = body;
        }

        public bool isHttpError { get { return responseCode >= 400; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", null); }
        public static UnityWebRequest Put(string uri, string bodyData) { return new UnityWebRequest(uri, "PUT", bodyData); }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                if (!Engine.Online)
                {
                    throw new HttpRequestException("The device is offline.");
                }
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                {
                    string type;
                    request.Content = new StringContent(body, Encoding.UTF8, headers.TryGetValue("Content-Type", out type) ? type : "application/octet-stream");
                }
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key != "Content-Type")
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                // This call blocks until the reply arrives or the five-second client timeout
                // passes, so the request is finished before SendWebRequest returns; Unity's call
                // returns at once and completes in the background.
                HttpResponseMessage response = client.Send(request);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception)
            {
                isNetworkError = true;
                downloadHandler.text = "";
            }
            return new UnityWebRequestAsyncOperation();
        }

        /// <summary>
        /// Nothing is released here, unlike Unity, which frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
