/*
 * Lists the id, title and addtime of products whose parent_id equals the pid query value, highest
 * id first. AdminCs.CheckLoginState runs before the query, and a missing or empty pid leaves pid
 * at 0.
 */
using System;
using System.Web.UI;
using Npgsql;

public partial class admin_productlist : System.Web.UI.Page
{
    public int pid;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["pid"] != null && Request.QueryString["pid"].ToString() != "")
        {
            pid = Convert.ToInt32(Request.QueryString["pid"].ToString());
        }
        //判断登录状态
        AdminCs.CheckLoginState();

        string sql = "select id, title, addtime from product where parent_id=@pid order by id desc";
        Repeater1.DataSource = DBClass.GetTableData(sql, "sql", new NpgsqlParameter("pid", pid)).Tables["sql"];
        Repeater1.DataBind();
    }
}
