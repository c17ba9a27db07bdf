/// <summary>
/// Fills a template page in three stages. htmlbind reads template/default.html through MapPath and
/// runs it through GetHtml.GetHtmlContent. It then replaces the title element with the title of the
/// basicinfo row with id 1, and puts that row's keywords and description in front of the matching
/// meta content values. Every file attribute is then rooted under /template/. Up to five passes
/// each swap the first include element for its file, read and run through GetHtmlContent, so nested
/// includes expand only within five passes. Each step runs only when its tag occurs past index 0.
/// Page_Load turns view state off before calling htmlbind.
/// </summary>
public class _Index : global::System.Web.UI.Page, global::System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// These static fields are shared by every request in the application.
    /// </summary>
    public static string title;
    
    public static string Ttitle;
    
    public static string addtime;
    
    public static string allTitle;
    
    public static string allContent;
    
    public static string allKeyword;
    
    public string htmlcontent;
    
    public string templatename;
    
    private DBClass p = new DBClass();
    
    public static int aboutlength;
    
    public static int newsid;
    
    public static int newsnum;
    
    public string listcontent1;
    
    public string listcontent2;
    
    public static string listcontent3;
    
    public static string listcontent4;
    
    public string fileurl;
    
    public static int timei = 5;
    
    public _Index() {
    }
    
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected global::System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    
    protected void Page_Load(object sender, System.EventArgs e) {
        this.EnableViewState = false;
        htmlbind();
    }
    
    public void htmlbind() {
        templatename = "template";
        string url = ("/" + (templatename + "/default.html"));
        htmlcontent = ReadSitePage(url);
        GetHtml getcontent = new GetHtml();
        htmlcontent = getcontent.GetHtmlContent(htmlcontent);
        //替换title
        if ((htmlcontent.IndexOf("<title>") > 0)) {
            int startindex = htmlcontent.IndexOf("<title");
            int endindex = (htmlcontent.IndexOf(">", startindex) + 1);
            listcontent1 = htmlcontent.Substring(endindex, (htmlcontent.IndexOf("</title>", endindex) - endindex));
            listcontent2 = " ";
            // element runs from "<title" through "</title>", and the +8 covers the 8 characters
            // of "</title>".
            string element = htmlcontent.Substring(startindex, ((htmlcontent.IndexOf("</title>", startindex) + 8) 
                            - startindex));
            string sql = "select * from basicinfo where id=1";
            System.Data.DataSet ds = DBClass.GetTableData(sql, "sql");
            // Rows[0] throws when basicinfo holds no row with id 1.
            listcontent2 = ds.Tables["sql"].Rows[0]["title"].ToString();
            htmlcontent = htmlcontent.Replace(element, ("<title>" + (listcontent2 + "</title>")));
        }
        //替换keywords
        if ((htmlcontent.IndexOf("<meta name=\"keywords\"") > 0)) {
            int startindex = htmlcontent.IndexOf("<meta name=\"keywords");
            int endindex = (htmlcontent.IndexOf(">", startindex) + 1);
            listcontent1 = htmlcontent.Substring(startindex, (endindex - startindex));
            string sql = "select * from basicinfo where id=1";
            System.Data.DataSet ds = DBClass.GetTableData(sql, "sql");
            string keys = ds.Tables["sql"].Rows[0]["keywords"].ToString();
            // Stored keywords go in front of any text already in the content attribute.
            listcontent2 = listcontent1.Replace("content=\"", ("content=\"" + keys));
            htmlcontent = htmlcontent.Replace(listcontent1, listcontent2);
        }
        //替换discription
        if ((htmlcontent.IndexOf("<meta name=\"description\"") > 0)) {
            int startindex = htmlcontent.IndexOf("<meta name=\"description");
            int endindex = (htmlcontent.IndexOf(">", startindex) + 1);
            listcontent1 = htmlcontent.Substring(startindex, (endindex - startindex));
            string sql = "select * from basicinfo where id=1";
            System.Data.DataSet ds = DBClass.GetTableData(sql, "sql");
            string dis = ds.Tables["sql"].Rows[0]["discription"].ToString();
            listcontent2 = listcontent1.Replace("content=\"", ("content=\"" + dis));
            htmlcontent = htmlcontent.Replace(listcontent1, listcontent2);
        }
        //修改所有链接
        if ((htmlcontent.IndexOf("file=\"") > 0)) {
            // This runs once, before inlining, so file="head.html" becomes
            // file="/template/head.html", a site-rooted path for MapPath. Fragments inlined later
            // keep their file values unprefixed.
            htmlcontent = htmlcontent.Replace("file=\"", "file=\"/template/");
        }
        //替换include内容
        for (int t = 0; (t < 5); t = (t + 1)) {
            if ((htmlcontent.IndexOf("<include") > 0)) {
                int indstart = htmlcontent.IndexOf("<include");
                int indend = (htmlcontent.IndexOf(">", indstart) + 1);
                listcontent1 = htmlcontent.Substring(indend, (htmlcontent.IndexOf("</include>", indend) - indend));
                listcontent2 = " ";
                // The +10 covers the 10 characters of "</include>".
                string element = htmlcontent.Substring(indstart, ((htmlcontent.IndexOf("</include>", indend) 
                                + 10) 
                                - indstart));
                // Without a file attribute, fileurl keeps its value from the previous pass.
                if ((element.IndexOf("file=\"") > 0)) {
                    int fileindex = element.IndexOf("file=\"");
                    // The +6 skips the 6 characters of file=" so only the path is kept.
                    fileurl = element.Substring((fileindex + 6), (element.IndexOf("\"", (fileindex + 6)) - (fileindex + 6)));
                }
                string include = ReadSitePage(fileurl);
                GetHtml getinclude = new GetHtml();
                include = getinclude.GetHtmlContent(include);
                htmlcontent = htmlcontent.Replace(element, include);
            }
        }
    }
    
    private static string GetContent(string page, string type) {
        int start = page.IndexOf("<div id=\"page-content\">", 0);
        int end = page.IndexOf("<div id=\"js_pc_qr_code\" class=\"qr_code_pc_outer\" ", 0);
        int length = (end - start);
        if ((length < 0)) {
            length = -length;
        }
        string content = page.Substring(start, length);
        return content;
    }
    
    private string ReadSitePage(string path) {
        return System.IO.File.ReadAllText(this.Server.MapPath(path), System.Text.Encoding.UTF8);
    }
    
    private static string GetPage(string url) {
        System.Net.HttpWebRequest httpRequest = ((System.Net.HttpWebRequest)(System.Net.WebRequest.Create(url)));
        System.Net.HttpWebResponse httpResponse = ((System.Net.HttpWebResponse)(httpRequest.GetResponse()));
        System.IO.Stream stream = httpResponse.GetResponseStream();
        // The response is always decoded as UTF-8, whatever charset the server sends.
        System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
        string pstr = reader.ReadToEnd();
        reader.Close();
        httpResponse.Close();
        return pstr;
    }
    
    public string GetNewContent(string htmlStr) {
        string strOutput = htmlStr;
        //删除所有HTML标记
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<[^>]*[>]?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (regex.IsMatch(strOutput)) {
            strOutput = regex.Replace(strOutput, "");
        }
        return strOutput;
    }
}
