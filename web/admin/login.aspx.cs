/*
 * Checks the trimmed username and the password against the admin table with query parameters. A
 * matching row stores the trimmed name under the admin session key and redirects to
 * productlist.aspx; otherwise an alert script is written into the response.
 */
using System;
using System.Web.UI;
using Npgsql;

public partial class admin_login : System.Web.UI.Page
{
    //登录
    protected void Button1_Click(object sender, EventArgs e)
    {
        string sql = "select id from admin where username=@username and password=@password";
        if (DBClass.GetTableData(sql, "sql", new NpgsqlParameter("username", username.Text.Trim()), new NpgsqlParameter("password", password.Text)).Tables["sql"].Rows.Count > 0)
        {
            Session["admin"] = username.Text.Trim();
            Response.Redirect("productlist.aspx");
        }
        else
        {
            Response.Write("<script>alert('用户名或密码错误！')</script>");
        }
    }
}
