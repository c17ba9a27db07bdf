// Talks HTTP to the site that ./start runs on 127.0.0.1:8080.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class SiteTests
{
    /// <summary>
    /// One cookie container lives as long as the test instance, so the session cookie that LogIn
    /// receives goes with later admin requests. Redirects are not followed, so tests can assert the
    /// 302 status and its Location header themselves.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/")
    };

    /// <summary>
    /// Blocks on the async call. GetStringAsync throws on a non-success status, including a 302
    /// here, so it is used only where a 200 page is expected.
    /// </summary>
    private string Get(string url) => client.GetStringAsync(url).Result;

    // Separate visitors at once: without a session cookie the site doesn't queue their requests.
    private string[] GetAtOnce(params string[] urls)
    {
        // A fresh client with cookies off, so none of these requests carries the session from
        // client; it shares only the base address.
        var visitors = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = client.BaseAddress };
        // Every request starts before any is awaited, and WhenAll keeps the order of urls, so
        // result i belongs to url i.
        return Task.WhenAll(urls.Select(url => visitors.GetStringAsync(url))).Result;
    }

    // Posts the page's form as a browser does: its hidden fields (__VIEWSTATE, __EVENTVALIDATION)
    // with the given fields and file.
    private HttpResponseMessage Post(string url, Dictionary<string, string> fields, string fileName = null, byte[] file = null)
    {
        var form = new MultipartFormDataContent();
        // The form is first fetched with GET so its current hidden values can be sent back. The
        // pattern takes each name starting with two underscores and the value that follows it in
        // the same tag. Each value is HTML-decoded because the page encodes it inside the
        // attribute.
        foreach (Match hidden in Regex.Matches(Get(url), "name=\"(__\\w+)\"[^>]*value=\"([^\"]*)\""))
            form.Add(new StringContent(WebUtility.HtmlDecode(hidden.Groups[2].Value)), hidden.Groups[1].Value);
        // Given fields are appended after the hidden ones; a repeated name is sent twice, not
        // replaced.
        foreach (var field in fields)
            form.Add(new StringContent(field.Value), field.Key);
        if (file != null)
            form.Add(new ByteArrayContent(file), "FileUpload1", fileName);
        return client.PostAsync(url, form).Result;
    }

    private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

    /// <summary>
    /// The username is always admin; Button1 names the clicked submit button so the login handler
    /// runs.
    /// </summary>
    private HttpResponseMessage LogIn(string password) =>
        Post("admin/login.aspx", new Dictionary<string, string> { ["username"] = "admin", ["password"] = password, ["Button1"] = "Log in" });

    /// <summary>
    /// button picks the submit that runs: the tests pass Button1 to add and Button2 to save an
    /// edit. The checkbox goes in only when featured, because a browser leaves an unchecked box out
    /// of the post.
    /// </summary>
    private HttpResponseMessage Save(string url, string button, string title, string type, bool featured, string times = "")
    {
        var fields = new Dictionary<string, string>
        {
            ["DropDownList1"] = type, ["title"] = title, ["times"] = times, ["txtProImg"] = "", ["content1"] = "<p>" + title + "</p>", [button] = "Save"
        };
        if (featured)
            fields["CheckBox1"] = "on";
        return Post(url, fields);
    }

    /// <summary>
    /// Finds the new id in the admin list by matching the escaped title, one run of non-space
    /// characters, then the edit link. It returns an empty string when no row matches, and callers
    /// assert against that.
    /// </summary>
    private string AddProduct(string title, string type, bool featured)
    {
        LogIn("admin");
        Assert.Contains("添加成功", Body(Save("admin/product_add.aspx?pid=0", "Button1", title, type, featured)));
        return Regex.Match(Get("admin/productlist.aspx?pid=0"), Regex.Escape(title) + " \\S+ <a href=\"product_add.aspx\\?id=(\\d+)&pid=0\"").Groups[1].Value;
    }

    [Fact]
    public void HomePageFillsTheTemplate()
    {
        string html = Get("");
        Assert.Contains("<title>Showcase</title>", html);
        Assert.Contains("<meta name=\"keywords\" content=\"lamps,chairs\">", html);
        Assert.Contains("<meta name=\"description\" content=\"Our products\">", html);
        Assert.Contains("<a href=\"about.aspx\">About us</a>", html);
        // Product markup must appear, and no include or list tag may be left unexpanded.
        Assert.Contains("<div class=\"product\"><h3>", html);
        Assert.DoesNotContain("<include", html);
        Assert.DoesNotContain("<list", html);

        // Ten concurrent anonymous requests check that every copy is still fully filled when pages
        // are rendered in parallel.
        foreach (string page in GetAtOnce(Enumerable.Repeat("", 10).ToArray()))
        {
            Assert.Contains("<title>Showcase</title>", page);
            Assert.DoesNotContain("<include", page);
        }
    }

    [Fact]
    public void AboutPageShowsTheChosenTemplate()
    {
        string html = Get("about.aspx");
        Assert.Contains("We make lamps and chairs.", html);
        Assert.Contains("<meta name=\"description\" content=\"Our products\">", html);
        Assert.Contains("<a href=\"about.aspx\">About us</a>", html);
        Assert.Contains("<title>Lamps</title>", Get("about.aspx?sid=lamps"));

        // Even indexes ask for the default page and odd ones for the lamps template, so each
        // response must match what its own request asked for.
        string[] pages = GetAtOnce(Enumerable.Range(0, 10).Select(i => i % 2 == 0 ? "about.aspx" : "about.aspx?sid=lamps").ToArray());
        for (int i = 0; i < pages.Length; i++)
            Assert.Contains(i % 2 == 0 ? "We make lamps and chairs." : "<title>Lamps</title>", pages[i]);

        // A site name that visitors resolve and the server may not: the page reads its templates from itself.
        var request = new HttpRequestMessage(HttpMethod.Get, "about.aspx");
        request.Headers.Host = "showcase.test";
        Assert.Contains("We make lamps and chairs.", Body(client.SendAsync(request).Result));
    }

    [Fact]
    public void AboutPageFallsBackForASidOutsideTemplates()
    {
        // A sid with a parent-directory step or a query-like suffix must still give the default
        // about text.
        Assert.Contains("We make lamps and chairs.", Get("about.aspx?sid=../web"));
        Assert.Contains("We make lamps and chairs.", Get("about.aspx?sid=nothing?x="));
    }

    [Fact]
    public void AdminPagesSendStrangersToLogIn()
    {
        // This test's client has no session yet, so both admin pages must answer 302 pointing at
        // the login page.
        foreach (string page in new[] { "admin/product_add.aspx?pid=0", "admin/productlist.aspx?pid=0" })
        {
            HttpResponseMessage response = client.GetAsync(page).Result;
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.EndsWith("/admin/login.aspx", response.Headers.Location.ToString());
        }
    }

    [Fact]
    public void LogInRefusesAWrongPasswordAndLetsTheAdminIn()
    {
        HttpResponseMessage wrong = LogIn("wrong");
        Assert.Equal(HttpStatusCode.OK, wrong.StatusCode);
        Assert.Contains("alert('用户名或密码错误！')", Body(wrong));
        // The failed login left no session, so the list still redirects.
        Assert.Equal(HttpStatusCode.Found, client.GetAsync("admin/productlist.aspx").Result.StatusCode);

        HttpResponseMessage right = LogIn("admin");
        // A correct password answers with a redirect to the product list, and after it the add
        // page opens with 200.
        Assert.Equal(HttpStatusCode.Found, right.StatusCode);
        Assert.EndsWith("productlist.aspx", right.Headers.Location.ToString());
        Assert.Equal(HttpStatusCode.OK, client.GetAsync("admin/product_add.aspx?pid=0").Result.StatusCode);
    }

    [Fact]
    public void AddedProductShowsInTheListAndWhenFeaturedOnTheHomePage()
    {
        // The GUID keeps the title unique across runs, so the list regex and the page checks find
        // only this product; the apostrophe must come back unescaped inside the h3.
        string title = "Tom's lamp " + Guid.NewGuid().ToString("N");
        Assert.NotEqual("", AddProduct(title, "1", true));
        Assert.Contains("<h3>" + title + "</h3>", Get(""));
        Assert.Contains("<h3>" + title + "</h3>", Get("about.aspx?sid=lamps"));
    }

    [Fact]
    public void ListKeepsOnlyFeaturedProductsOfItsType()
    {
        string title = "Chair " + Guid.NewGuid().ToString("N");
        // Type 2 and not featured, so neither the home page nor the lamps page may show it.
        Assert.NotEqual("", AddProduct(title, "2", false));
        Assert.DoesNotContain(title, Get(""));
        Assert.DoesNotContain(title, Get("about.aspx?sid=lamps"));
    }

    [Fact]
    public void EditChangesTheProductAndReportsAFailedUpdate()
    {
        string title = "Lamp " + Guid.NewGuid().ToString("N");
        string url = "admin/product_add.aspx?id=" + AddProduct(title, "1", false) + "&pid=0";
        Assert.Contains("value=\"" + title + "\"", Get(url));

        // Button2 saves the edit with a new title, type, featured flag and times; the list must
        // then show the new title followed by the times value.
        Assert.Contains("修改成功", Body(Save(url, "Button2", title + " v2", "2", true, "2026-01-02")));
        Assert.Contains(title + " v2 2026-01-02 <a", Get("admin/productlist.aspx?pid=0"));
        Assert.Contains("<h3>" + title + " v2</h3>", Get(""));

        // A times value longer than its column must make the page report a failed update rather
        // than error out.
        Assert.Contains("修改失败", Body(Save(url, "Button2", title, "2", true, "a date far too long for its column")));
    }

    [Fact]
    public void UploadKeepsAPictureAndRefusesOthers()
    {
        LogIn("admin");
        var fields = new Dictionary<string, string> { ["UpImg"] = "Upload" };
        byte[] gif = Convert.FromBase64String("R0lGODlhAQABAAAAACwAAAAAAQABAAACAkQBADs=");
        string page = Body(Post("admin/product_add.aspx?pid=0", fields, "dot.gif", gif));
        // The page echoes the kept file as UpImg/, digits and .gif; an empty match means nothing
        // was kept.
        string path = Regex.Match(page, "value=\"(UpImg/\\d+\\.gif)\"").Groups[1].Value;
        Assert.NotEqual("", path);
        // Fetching that path against the base address must return exactly the bytes sent.
        Assert.Equal(gif, client.GetByteArrayAsync(path).Result);

        // A .txt name is refused for its type, and 500000 zero bytes under a .gif name are refused
        // for size.
        Assert.Contains("支持格式", Body(Post("admin/product_add.aspx?pid=0", fields, "notes.txt", new byte[] { 65 })));
        Assert.Contains("超过500K", Body(Post("admin/product_add.aspx?pid=0", fields, "big.gif", new byte[500000])));
    }
}
