/*
 * Keeps the signed-in user in session state and wraps small request, config and logging helpers
 * for a Web Forms site. Pages that derive from BasePage send anyone without a session LoggedinUser
 * to the configured login URL, passing the current URL so sign-in can return there. SessionManager
 * reads and writes that one object under a single session key, and other code reads connection
 * strings from it.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.UI;

namespace FT
{
    public class BasePage : Page
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (SessionManager.GetLoggedinUser == null)
            {
                // Redirect with one argument ends the response, so base.OnPreInit and the page
                // itself never run for a visitor without a session user.
                Response.Redirect(ConfigurationManager.AppSettings["LoginUrl"] + "?ReturnUrl=" + Server.UrlEncode(Request.RawUrl));
            }
            base.OnPreInit(e);
        }
    }

    public class UserInfo
    {
        public string MFConString;
        public string OMConString;
    }

    public class LoggedinUser
    {
        public string UserId;
        public string GroupId;
        public string XPlazaGroupId;
        public UserInfo UserInfo = new UserInfo();
    }

    public static class SessionManager
    {
        public static LoggedinUser GetLoggedinUser
        {
            get { return (LoggedinUser)HttpContext.Current.Session["LoggedinUser"]; }
            set { HttpContext.Current.Session["LoggedinUser"] = value; }
        }
    }

    public static class RequestManager
    {
        public static NameValueCollection GetNameValueCollection()
        {
            NameValueCollection nvcQuery = HttpContext.Current.Request.QueryString;
            return nvcQuery.HasKeys() ? nvcQuery : null;
        }
    }

    public static class MsgManager
    {
        public static string GetMsgCodeValue(string strMsgCode)
        {
            return ((NameValueCollection)ConfigurationManager.GetSection("messages"))[strMsgCode];
        }
    }

    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strText)
        {
            File.AppendAllText(HttpContext.Current.Server.MapPath("~/App_Data/ErrorLog.txt"),
                DateTime.Now + " " + strPage + " " + strMethod + ": " + strText + Environment.NewLine);
        }
    }
}
