/*
 * Admin page that adds a product row or, when an id is in the query string, loads that row into
 * the form and updates it. Page_Load reads pid on every request but fills the type list and form
 * only on the first load. The two button handlers build SQL from the form, passing text through
 * SqlText and numbers through SqlNumber, then return to the product list with the same pid.
 * UpImg_Click saves a picture under /UpImg and puts its relative path into txtProImg, which the
 * save handlers store as the images column.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class admin_addbook : System.Web.UI.Page
{
    private DBClass p = new DBClass();
    private ProductClass pc = new ProductClass();
    public int pid;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["pid"] != null && Request.QueryString["pid"] != "")
        {
            // This runs outside the try below, so a pid that is not an integer is not handled by
            // its catch.
            pid = Convert.ToInt32(Request.QueryString["pid"]);
        }
        //判断登录状态
        AdminCs.CheckLoginState();

        try
        {

            if (!IsPostBack)
            {
                // With no pid in the query string, pid stays 0 and is passed here as "0".
                p.type(DropDownList1, pid.ToString());
                if (Request.QueryString["id"] != null)
                {

                    // Edit mode hides the add button and shows the update button.
                    Button1.Visible = false;
                    Button2.Visible = true;
                    //修改情况
                    string sql = "select * from product where id=" + SqlNumber(Request.QueryString["id"]);
                    DataSet myds = DBClass.GetTableData(sql, "sql");
                    //重新赋值
                    if (myds.Tables["sql"].Rows.Count > 0)
                    {
                        DropDownList1.SelectedValue = myds.Tables["sql"].Rows[0]["type"].ToString();

                        title.Text = myds.Tables["sql"].Rows[0]["title"].ToString();
                        times.Text = myds.Tables["sql"].Rows[0]["addtime"].ToString();

                        content1.InnerHtml = myds.Tables["sql"].Rows[0]["content"].ToString();

                        txtProImg.Text = myds.Tables["sql"].Rows[0]["images"].ToString();
                        // Only the exact string "1" checks the box; any other value, including
                        // empty, clears it.
                        if (myds.Tables["sql"].Rows[0]["first"].ToString() == "1")
                        {
                            CheckBox1.Checked = true;
                        }
                        else
                        {
                            CheckBox1.Checked = false;
                        }

                    }

                }
                else
                {
                    times.Text = DateTime.Now.ToString("yyyy-MM-dd");
                }

            }


        }
        catch (Exception)
        {
            // 读取失败：the update button goes, so an empty form can't be saved over the product.
            Button2.Visible = false;
            Response.Write("<script>alert('读取失败！')</script>");
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {


        string first;
        if (CheckBox1.Checked)
        {
            first = "1";
        }
        else
        {
            first = "0";
        }

        // The insert ignores times.Text and stamps today's date. Content comes from the raw posted
        // content1 field rather than from a server control.
        string sql = "insert into product(type,parent_id,title,images,content,first,addtime)values(" + SqlNumber(DropDownList1.SelectedValue) + ",'" + pid + "','" + SqlText(title.Text) + "','" + SqlText(txtProImg.Text) + "','" + SqlText(Request.Form["content1"]) + "','" + first + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
        if (DBClass.OperatorCommand(sql) == true)
        {
            // The list URL carries pid so it reopens on the same parent.
            Response.Write("<script>alert('添加成功！');this.location.href='productlist.aspx?pid=" + pid + "'</script>");
        }
        else
        {
            Response.Write("<script>alert('添加失败！')</script>");
        }





    }



    protected void Button2_Click(object sender, EventArgs e)
    {




        string first;
        if (CheckBox1.Checked)
        {
            first = "1";
        }
        else
        {
            first = "0";
        }
        // Unlike the insert, the update keeps the addtime typed into times and leaves parent_id
        // alone. The value first is written unquoted as 0 or 1.
        string sql = "update product set  type=" + SqlNumber(DropDownList1.SelectedValue) + ",  title='" + SqlText(title.Text) + "',images='" + SqlText(txtProImg.Text) + "',content='" + SqlText(Request.Form["content1"]) + "', first=" + first + ",addtime='" + SqlText(times.Text.Trim()) + "'" +
              "where id=" + SqlNumber(Request.QueryString["id"].ToString()) + " ";

        if (DBClass.OperatorCommand(sql) == true)
        {
            Response.Write("<script>alert('修改成功！');this.location.href='productlist.aspx?pid=" + pid + "'</script>");
        }
        else
        {
            Response.Write("<script>alert('修改失败！')</script>");
        }






    }

    //浏览图片
    protected void UpImg_Click(object sender, EventArgs e)
    {
        // A file of exactly 500000 bytes is rejected; an empty upload passes with length 0 and
        // then fails the type check.
        if (FileUpload1.PostedFile.ContentLength < 500000)
        {
            string name = FileUpload1.FileName;
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            // For "a.b.JPG" this gives "JPG"; a name with no dot yields the whole name, and an
            // empty name yields "".
            string fileType = name.Substring(name.LastIndexOf(".") + 1);

            // Only all-lowercase or all-uppercase extensions match, so "Jpg" is rejected.
            if (fileType == "bmp" || fileType == "jpg" || fileType == "gif" || fileType == "JPG" || fileType == "BMP" || fileType == "GIF" || fileType == "png" || fileType == "PNG")
            {
                FileUpload1.SaveAs(Server.MapPath("/UpImg") + "/" + timestamp + "." + fileType);
                // The path has no leading slash and is written to the database only when Button1
                // or Button2 is clicked.
                txtProImg.Text = "UpImg/" + timestamp + "." + fileType;

            }
            else
            {
                Response.Write("<script language='javascript'>alert('支持格式：|jpg|gif|bmp|png|');</script>");
            }
        }
        else
        {
            Response.Write("<script language='javascript'>alert('你的图片已经超过500K的大小！');</script>");

        }
    }

    private static string SqlText(string value)
    {
        // Null becomes empty, and each single quote is doubled, so it's becomes it''s inside the
        // quoted literal.
        return (value ?? "").Replace("'", "''");
    }

    private static string SqlNumber(string value)
    {
        long number;
        // Null or any text that isn't a whole long gives "0", so "12abc" becomes "0", and an edit
        // URL without an id updates where id=0.
        return long.TryParse(value, out number) ? number.ToString() : "0";
    }
}
