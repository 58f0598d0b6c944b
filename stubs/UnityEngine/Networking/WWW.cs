// Stands in for the Unity engine (UnityEngine.WWW, WWWForm): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Form fields (and files) for a POST.
    /// </summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        internal HttpContent ToContent()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }
            MultipartFormDataContent m = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in fields)
            {
                m.Add(new StringContent(f.Value), f.Key);
            }
            foreach (Tuple<string, byte[], string, string> f in files)
            {
                ByteArrayContent c = new ByteArrayContent(f.Item2);
                c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                m.Add(c, f.Item1, f.Item3);
            }
            return m;
        }
    }

    /// <summary>
    /// The older web request: starts at once; a coroutine yielding it waits until it ends.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            request = UnityWebRequest.Post(url, form);
            request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !request.isDone; }
        }

        public bool isDone
        {
            get { return request.isDone; }
        }

        public string url
        {
            get { return request.url; }
        }

        public string error
        {
            get { return request.error; }
        }

        public string text
        {
            get { return request.isDone ? request.downloadHandler.text : ""; }
        }

        public byte[] bytes
        {
            get { return request.isDone ? request.downloadHandler.data : new byte[0]; }
        }

        /// <summary>The downloaded image (a fresh texture each time, as Unity gives).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (request.isDone)
                {
                    t.LoadImage(request.downloadHandler.data);
                }
                return t;
            }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
