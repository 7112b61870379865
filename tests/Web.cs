using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using CYREREL_Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A browser over HTTP against the site that ./run.sh test serves: cookies, postbacks of Web
/// Forms pages, and the login cookies set the way CookieEncrypt sets them.
/// </summary>
public class Web
{
    public static readonly string SiteUrl = ConfigurationManager.AppSettings["SiteUrl"];
    private readonly CookieContainer cookies = new CookieContainer();
    private readonly HttpClient client;
    public HttpStatusCode Status;
    public string Location;
    public string SetCookie;

    public Web()
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false });
        client.Timeout = TimeSpan.FromSeconds(120);
    }

    public string Get(string path)
    {
        return Send(new HttpRequestMessage(HttpMethod.Get, SiteUrl + path));
    }

    public byte[] GetBytes(string path)
    {
        HttpResponseMessage response = client.GetAsync(SiteUrl + path).Result;
        Status = response.StatusCode;
        return response.Content.ReadAsByteArrayAsync().Result;
    }

    /// <summary>Opens the page, then posts its form back with the given fields.</summary>
    public string PostBack(string path, Dictionary<string, string> fields)
    {
        string page = Get(path);
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
            form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        foreach (var f in fields) form[f.Key] = f.Value;
        return Send(new HttpRequestMessage(HttpMethod.Post, SiteUrl + path) { Content = new FormUrlEncodedContent(form) });
    }

    /// <summary>
    /// Opens the page and submits the form that holds its 查询 button as a browser does: a GET of
    /// every named field of that form (unchecked boxes left out), with the given values.
    /// </summary>
    public string Search(string path, Dictionary<string, string> fields)
    {
        string form = Regex.Match(Get(path), "<form[^>]*>(?:(?!</form>).)*?value=\"查询\".*?</form>", RegexOptions.Singleline).Value;
        var query = new List<string>();
        foreach (Match m in Regex.Matches(form, "<input ([^>]*)>"))
        {
            string name = Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value;
            if (name.Length == 0 || m.Value.Contains("type=\"checkbox\"")) continue;
            string value = fields.ContainsKey(name) ? fields[name] : WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            query.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value));
        }
        return Get(path + "?" + string.Join("&", query));
    }

    private string Send(HttpRequestMessage request)
    {
        HttpResponseMessage response = client.SendAsync(request).Result;
        Status = response.StatusCode;
        Location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
        IEnumerable<string> set;
        SetCookie = response.Headers.TryGetValues("Set-Cookie", out set) ? string.Join("\n", set) : string.Empty;
        string body = response.Content.ReadAsStringAsync().Result;
        Assert.True(Status != HttpStatusCode.InternalServerError, body);
        return body;
    }

    /// <summary>Sets a login cookie as CookieEncrypt.SetEncryptedCookie does.</summary>
    public void SignIn(string cookieName, string value)
    {
        cookies.Add(new Uri(SiteUrl), new Cookie(cookieName, EncryptString.Encrypt(value, EncryptString.passKey), "/"));
    }

    /// <summary>The text of the first alert() a page registers, or null.</summary>
    public static string Alert(string html)
    {
        Match m = Regex.Match(html, @"alert\('((?:[^'\\]|\\.)*)'\)");
        return m.Success ? Regex.Unescape(m.Groups[1].Value) : null;
    }

    public static string Unique(string prefix)
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
