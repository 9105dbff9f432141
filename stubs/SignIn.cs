// Stand-in for the hospital's sign-in, which is not part of this page: it checks nothing, puts the
// UserCode, HoCode, OpCounter and BLCode of the request into the session and opens the billing page.
using System.Web;
using System.Web.SessionState;

public class SignIn : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        foreach (string key in new[] { "UserCode", "HoCode", "OpCounter", "BLCode" })
        {
            context.Session[key] = context.Request[key];
        }
        context.Response.Redirect("OPBilling.aspx");
    }
}
