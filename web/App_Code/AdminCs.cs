using System.Web;

/// <summary>
/// 后台登录状态
/// </summary>
public class AdminCs
{
    /// <summary>
    /// Lets a logged-in admin through; sends anyone else to login.aspx and ends the request.
    /// </summary>
    public static void CheckLoginState()
    {
        HttpContext context = HttpContext.Current;
        if (context.Session["admin"] == null)
        {
            context.Response.Redirect("login.aspx", true);
        }
    }
}
