/*
 * Builds the about page by fetching an HTML template from this same server over HTTP, rewriting
 * it, and leaving the result in public fields for the markup to render. Page_Init reads the site
 * title, description and keywords from the basicinfo row with id 1. Page_Load then calls htmlbind,
 * which picks a template, fetches it with GetPage and passes it through GetHtml. It then puts the
 * stored description into the description meta tag and expands up to five include elements by
 * fetching the files they name.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Net;

public partial class _Index : System.Web.UI.Page
{
    public static string title;
    public static string Ttitle;
    public static string addtime;
    public string allTitle;
    public string allContent;
    public string allKeyword;
    public static string topcontent;
    public static string footcontent;
    public static int timei=5;
    public string htmlcontent;
    public string templatename;
    public static int aboutlength;

    public static int newsid;
    public static int newsnum;
    public string listcontent1;
    public string listcontent2;
    public string listcontent3;
    public static string listcontent4;
    public string fileurl;

    DBClass p = new DBClass();         //实例化
//============================================================================================基本配置====================================================================================================
    //公共设置
    protected void Page_Init(object sender, EventArgs e)
    {
        // Page_Init runs before Page_Load, so these three fields are set before htmlbind builds
        // the page.
        string sqltitle = "select * from basicinfo where id=1";
        DataSet ds = DBClass.GetTableData(sqltitle, "sql");
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false;
        htmlbind();
    }
    public void htmlbind()
    {
        templatename = "template";
        // The site's own address and port, not the Host header that the request names.
        string siteurl = new UriBuilder(Request.Url.Scheme, Request.ServerVariables["LOCAL_ADDR"], Request.Url.Port).Uri.GetLeftPart(UriPartial.Authority);
        string host = siteurl + "/" + templatename + "/alist.html";
        // A sid of abc gives siteurl/template/abc.html, which is used only if IsTemplatePage
        // accepts it; otherwise alist.html stays.
        if (Request.QueryString["sid"] != null && Request.QueryString["sid"] != "")
        {
            string templatehost = siteurl + "/" + templatename + "/" + Request.QueryString["sid"] + ".html";
            Uri templateuri;
            if (Uri.TryCreate(templatehost, UriKind.Absolute, out templateuri) && IsTemplatePage(templateuri, "/" + templatename + "/"))
            {
                host = templatehost;
            }
        }
        htmlcontent = GetPage(host);//获取网页
        GetHtml gethtml = new GetHtml();
        htmlcontent = gethtml.GetHtmlContent(htmlcontent);
        //替换标签
        if (htmlcontent.IndexOf("<meta name=\"description\"") > 0)
        {
            // The tag runs from its opening text to the next '>'; the check above requires an
            // index above zero, so a tag at the very start of the page is not rewritten.
            int startindex = htmlcontent.IndexOf("<meta name=\"description");
            int endindex = htmlcontent.IndexOf(">", startindex) + 1;
            listcontent1 = htmlcontent.Substring(startindex, endindex - startindex);

            string sqltitle = "select * from basicinfo where id=1";
            DataSet ds = DBClass.GetTableData(sqltitle, "sql");
            string alldis = ds.Tables["sql"].Rows[0]["discription"].ToString();

            // Puts the stored description right after content=", ahead of any existing text, so
            // content="x" becomes content="" followed by the description and then x.
            listcontent2 = listcontent1.Replace("content=\"", "content=\"" + alldis);
            htmlcontent = htmlcontent.Replace(listcontent1, listcontent2);
        }
        //文件包含
        for (int i = 0; i < 5; i++)
        {
            // Each pass handles the first include element still present, so at most five are
            // expanded and any further ones are left in place.
            if (htmlcontent.IndexOf("<include") > 0)
            {
                int indstart = htmlcontent.IndexOf("<include");
                int indend = htmlcontent.IndexOf(">", indstart) + 1;
                listcontent1 = htmlcontent.Substring(indend, htmlcontent.IndexOf("</include>", indend) - indend);
                listcontent2 = " ";

                // Adding 10, the length of "</include>", makes listcontent3 span the whole element
                // from "<include" through its closing tag.
                listcontent3 = htmlcontent.Substring(indstart, htmlcontent.IndexOf("</include>", indend) + 10 - indstart);
                //获取file
                if (listcontent3.IndexOf("file=\"") > 0)
                {
                    // The 6 skips past file=" itself. If an element has no file attribute, fileurl
                    // keeps the value from an earlier pass.
                    int fileindex = listcontent3.IndexOf("file=\"");
                    fileurl = listcontent3.Substring(fileindex + 6, listcontent3.IndexOf("\"", fileindex + 6) - (fileindex + 6));
                }
                // The path is appended directly to siteurl, so it needs a leading "/" to form a
                // valid address.
                string includehost = siteurl + fileurl;//组合包含文件名
                string includecontent = GetPage(includehost);//获取包含的内容
                GetHtml includegethtml = new GetHtml();
                includecontent = includegethtml.GetHtmlContent(includecontent);

                // String.Replace swaps every identical copy of the element in one pass, not just
                // the first.
                htmlcontent = htmlcontent.Replace( listcontent3,includecontent);
            }
        }
    }

    /// <summary>
    /// 获取指定文章内容
    /// </summary>
    static string GetContent(string page, string type)
    {
        // Slices from the page-content div to the qr-code div; if the end marker comes first, the
        // length is flipped, so start 100 and end 40 give the 60 characters from 100.
        int start = page.IndexOf("<div id=\"page-content\">", 0);

        int end = page.IndexOf("<div id=\"js_pc_qr_code\" class=\"qr_code_pc_outer\" ", 0);

        int length = end - start;

        if (length < 0)
        {
            length = -length;
        }

        string content = page.Substring(start, length);


        return content;
    }


    /// <summary>
    /// 判断地址是否为模板目录下的html页面
    /// </summary>
    private static bool IsTemplatePage(Uri page, string basePath)
    {
        // Escapes are decoded and backslashes turned into slashes before the checks, so encoded or
        // backslash dot segments are caught too. The page must have no query or fragment, lie
        // under basePath and end in .html.
        string path = Uri.UnescapeDataString(page.AbsolutePath).Replace('\\', '/');
        return page.Query.Length == 0 && page.Fragment.Length == 0
            && path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
            && path.EndsWith(".html", StringComparison.OrdinalIgnoreCase)
            && path.IndexOf("/../") < 0 && path.IndexOf("/./") < 0;
    }

    /// <summary>
    /// 获取指定url的页面内容
    /// </summary>
    static string GetPage(string url)
    {
        // Reads the whole response body as UTF-8 in a single blocking call.
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        Stream stream = response.GetResponseStream();
        StreamReader sr = new StreamReader(stream, Encoding.UTF8);
        string str = sr.ReadToEnd();
        sr.Close();
        response.Close();

        return str;
    }
    public string GetNewContent(string htmlStr)
    {
        string strOutput = htmlStr;

        // Removes everything from each '<' to the next '>', or to the end if no '>' follows, so
        // "a<b>c<d" becomes "ac".
        Regex regex = new Regex("<[^>]*[>]?", RegexOptions.IgnoreCase);

        if (regex.IsMatch(strOutput))
        {
            strOutput = regex.Replace(strOutput, "");
        }
        return strOutput;
    }
}
