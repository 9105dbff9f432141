/*
 * Part of an ASP.NET page class; its fields hold business-logic helpers and data tables, and each
 * page instance gets its own set.
 */
using System;
using System.Data;
using Cylaza.Sysatro.CAS.Domain;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public partial class OP_OPBilling : System.Web.UI.Page
{
    Cylaza.Sysatro.CAS.Domain.OPBillBLL OPBillBLL = new Cylaza.Sysatro.CAS.Domain.OPBillBLL();
    decimal decimalCount = 0;
    GenFunction _genFun = new GenFunction();
    private string FinYr;
    private SettingsBLL SettingsBll = new SettingsBLL();
    DataTable _DtData = new DataTable();
    DataTable opbilloutlet = new DataTable();
    RegistrationBLL _registrationBLL = new RegistrationBLL();
    public OP_OPBilling()
    {
        // Attaching Page_Load here means it runs during the Load stage of each request's page
        // lifecycle.
        this.Load += new EventHandler(Page_Load);
    }
}
