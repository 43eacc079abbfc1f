// Stand-in for the portal's sign-in: signs in the UserId and GroupId that the query names, with no password.
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using FT;

public class SignIn : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        LoggedinUser objUser = new LoggedinUser();
        objUser.UserId = context.Request.QueryString["UserId"];
        objUser.GroupId = context.Request.QueryString["GroupId"];
        if (string.IsNullOrEmpty(objUser.UserId) || string.IsNullOrEmpty(objUser.GroupId))
        {
            context.Response.StatusCode = 400;
            return;
        }
        objUser.XPlazaGroupId = context.Request.QueryString["XPlazaGroupId"];
        objUser.UserInfo.MFConString = ConfigurationManager.ConnectionStrings["MF"].ConnectionString;
        objUser.UserInfo.OMConString = ConfigurationManager.ConnectionStrings["OM"].ConnectionString;
        SessionManager.GetLoggedinUser = objUser;
        context.Response.Redirect(context.Request.QueryString["ReturnUrl"]);
    }
}
