// Stand-in for the Unity HTTP client library (namespace HTTP), which no registry serves: a Request
// is sent with HttpClient, its data as a JSON object, and the callback runs on the caller's thread
// once the answer is in.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace HTTP
{
    public class Response
    {
        public string Text;
    }

    public class Request
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string method;
        readonly string uri;
        readonly Hashtable data;
        public Response response;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = uri;
        }

        public Request(string method, string uri, Hashtable data) : this(method, uri)
        {
            this.data = data;
        }

        public void Send(Action<Request> callback)
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri);
            if (data != null)
                message.Content = new StringContent(JsonSerializer.Serialize(data), Encoding.UTF8, "application/json");
            try
            {
                using (HttpResponseMessage answer = client.Send(message))
                using (StreamReader reader = new StreamReader(answer.Content.ReadAsStream()))
                    response = new Response { Text = reader.ReadToEnd() };
            }
            catch (Exception e)
            {
                Debug.Log("HTTP " + method + " " + uri + " failed: " + e.Message);
                return;
            }
            callback(this);
        }
    }
}
