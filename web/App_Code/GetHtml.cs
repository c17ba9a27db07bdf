using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Npgsql;

/// <summary>
/// 模板标签：puts the products into a template's list elements.
/// </summary>
public class GetHtml
{
    /// <summary>
    /// Each &lt;list type="N" first="1" num="N"&gt;ITEM&lt;/list&gt; becomes ITEM once for each matching
    /// product, newest first, with [id], [title], [images], [content] and [addtime] replaced by
    /// the row's values. A missing attribute does not filter.
    /// </summary>
    public string GetHtmlContent(string html)
    {
        int start = html.IndexOf("<list");
        while (start >= 0)
        {
            int tagend = html.IndexOf(">", start) + 1;
            int end = html.IndexOf("</list>", tagend);
            string tag = html.Substring(start, tagend - start);
            string item = html.Substring(tagend, end - tagend);
            //读取属性
            string where = "";
            string limit = "";
            List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
            foreach (string name in new string[] { "type", "first", "num" })
            {
                int value = tag.IndexOf(" " + name + "=\"");
                if (value > 0)
                {
                    value = value + name.Length + 3;
                    parameters.Add(new NpgsqlParameter(name, Convert.ToInt32(tag.Substring(value, tag.IndexOf("\"", value) - value))));
                    if (name == "num")
                    {
                        limit = " limit @num";
                    }
                    else
                    {
                        where = where + " and " + name + "=@" + name;
                    }
                }
            }
            string sql = "select * from product where true" + where + " order by id desc" + limit;
            DataTable rows = DBClass.GetTableData(sql, "sql", parameters.ToArray()).Tables["sql"];
            //替换字段
            StringBuilder list = new StringBuilder();
            foreach (DataRow row in rows.Rows)
            {
                string one = item;
                foreach (string column in new string[] { "id", "title", "images", "content", "addtime" })
                {
                    one = one.Replace("[" + column + "]", row[column].ToString());
                }
                list.Append(one);
            }
            html = html.Substring(0, start) + list + html.Substring(end + 7);
            start = html.IndexOf("<list", start + list.Length);
        }
        return html;
    }
}
