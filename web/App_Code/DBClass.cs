using System;
using System.Configuration;
using System.Data;
using System.Web.UI.WebControls;
using Npgsql;

/// <summary>
/// 数据访问：the site's PostgreSQL database, named by the connection string "conn" in web.config.
/// </summary>
public class DBClass
{
    private static string connstr = ConfigurationManager.ConnectionStrings["conn"].ConnectionString;

    /// <summary>
    /// Runs the query; the DataSet's table tablename holds its rows.
    /// </summary>
    public static DataSet GetTableData(string sql, string tablename, params NpgsqlParameter[] parameters)
    {
        DataSet ds = new DataSet();
        using (NpgsqlConnection conn = new NpgsqlConnection(connstr))
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(sql, conn);
            da.SelectCommand.Parameters.AddRange(parameters);
            da.Fill(ds, tablename);
        }
        return ds;
    }

    /// <summary>
    /// Runs the statement; true when it changed a row, false when it failed or changed none.
    /// </summary>
    public static bool OperatorCommand(string sql)
    {
        try
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(connstr))
            {
                conn.Open();
                return new NpgsqlCommand(sql, conn).ExecuteNonQuery() > 0;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 绑定类别：fills the list with the product types whose parent_id is pid.
    /// </summary>
    public void type(DropDownList list, string pid)
    {
        list.DataSource = GetTableData("select id, name from type where parent_id=@pid order by id", "sql", new NpgsqlParameter("pid", Convert.ToInt32(pid))).Tables["sql"];
        list.DataTextField = "name";
        list.DataValueField = "id";
        list.DataBind();
    }
}
