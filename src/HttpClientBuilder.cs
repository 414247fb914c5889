using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Describes one request to the game server: a path under the base URL, parameters, a method and
/// a body. GET sends the parameters as the query; POST sends, in this order of preference, the
/// multipart sections, the raw body with its content type, or the parameters as a form.
/// </summary>
public class HttpClientBuilder
{
    private string path = "";

    private HttpMethod method;

    private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

    private string body;

    private string contentType;

    private List<IMultipartFormSection> multiPartSections;

    public HttpClientBuilder Path(string path)
    {
        this.path = path;
        return this;
    }

    public HttpClientBuilder Param(string key, object value)
    {
        parameters.Add(new KeyValuePair<string, string>(key, Convert.ToString(value)));
        return this;
    }

    public HttpClientBuilder Method(HttpMethod method)
    {
        this.method = method;
        return this;
    }

    public HttpClientBuilder Body(string body)
    {
        this.body = body;
        return this;
    }

    public HttpClientBuilder ContentType(string contentType)
    {
        this.contentType = contentType;
        return this;
    }

    public HttpClientBuilder MultiPartBody(IMultipartFormSection section)
    {
        if (multiPartSections == null)
        {
            multiPartSections = new List<IMultipartFormSection>();
        }
        multiPartSections.Add(section);
        return this;
    }

    /// <summary>
    /// The full address: base URL and path joined by one slash, plus the query for a GET, e.g.
    /// "http://127.0.0.1:5080/level/details?id=7".
    /// </summary>
    internal string GetUrl(string baseUrl)
    {
        string url = baseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
        if (method != HttpMethod.Get || parameters.Count == 0)
        {
            return url;
        }
        StringBuilder query = new StringBuilder();
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            query.Append(query.Length == 0 ? "?" : "&");
            query.Append(Uri.EscapeDataString(parameter.Key)).Append("=").Append(Uri.EscapeDataString(parameter.Value ?? ""));
        }
        return url + query;
    }

    internal UnityWebRequest Build(string baseUrl)
    {
        string url = GetUrl(baseUrl);
        if (method == HttpMethod.Get)
        {
            return UnityWebRequest.Get(url);
        }
        string verb = method == HttpMethod.Put ? "PUT" : UnityWebRequest.kHttpVerbPOST;
        if (multiPartSections != null)
        {
            UnityWebRequest multipart = UnityWebRequest.Post(url, multiPartSections);
            multipart.method = verb;
            return multipart;
        }
        if (body != null)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            upload.contentType = contentType;
            return new UnityWebRequest(url, verb, new DownloadHandlerBuffer(), upload);
        }
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            form.AddField(parameter.Key, parameter.Value);
        }
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.method = verb;
        return request;
    }
}
