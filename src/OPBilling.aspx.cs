/*
 * Drives an outpatient billing page. On first load it builds the bill-type list from counter
 * settings, fills the bill number, dates, discount authorities and the bank, payment-type and
 * swipe-machine dropdowns, and binds an empty line grid. On every request it refreshes the
 * staff-credit, rate-edit and CPT-label settings. Query-string values choose the mode: from=op
 * preloads a patient and hides print and search, rpcslno loads a saved bill for editing, and
 * type=print loads one through the search handler. Hidden fields such as hdnedit (S or E),
 * hidDecimal and the tax flags pass state to client functions started through RunScript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Cylaza.Sysatro.CAS.Domain;
using Cylaza.Sysatro.CAS.Core;
using System.Data;
using System.Globalization;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using CylazaFx40.Sysatro.CAS.SqlDataLayer;
using Microsoft.VisualBasic;
public partial class OP_OPBilling : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request. The decimal count, financial year, staff-credit fields, rate-edit
    /// flag and grid header label are recomputed each time, while the dropdowns and mode setup run
    /// only on the first GET. Any exception is logged and swallowed, so a failure part-way leaves
    /// the page partly set up and shows the user no message.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            _genFun.CheckSession();
            HospitalBLL objBLL = new HospitalBLL();
            Criteria objCri= new Criteria();
            // ElementAtOrDefault(0) yields null when no hospital row exists, so the next line
            // throws and the catch skips the rest of the load.
            HospitalDto objDto = objBLL.Retrieve(objCri).ElementAtOrDefault(0);
            // decimalCount sets the places for every Strings.FormatNumber call on the page; for
            // example, 2 renders a zero total as 0.00.
            decimalCount = Convert.ToDecimal(objDto.HospitalDecimal);
            // Copied into a hidden field so client script can read the same precision.
            hidDecimal.Value = Convert.ToString(decimalCount);
            FinYr = SettingsBll.GetFinancialYear(DateTime.Now);
            if (!IsPostBack)
            {
                LoadTaxSettings();
                // Only the first row's flags are read; when no row comes back, ddlBill is not
                // bound here.
                DataTable dtablebilloption = _registrationBLL.GetParamDataSub(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["OpCounter"]));
                if (dtablebilloption.Rows.Count > 0)
                {            
                    // Each Y flag adds one option, in the fixed order Cash (C), Credit (R),
                    // Complimentary (M), OpCredit (O). The first option added becomes the default
                    // selection, so it decides which bill number is fetched further down.
                    DataTable dtbilltype = new DataTable();
                    dtbilltype.Columns.Add("desc");
                    dtbilltype.Columns.Add("value");
                    if (dtablebilloption.Rows[0]["CNC_CASHTYPE"].ToString() == "Y")
                    {
                        DataRow Drobillcash = dtbilltype.NewRow();
                        Drobillcash["value"] = "C";
                        Drobillcash["desc"] = "Cash";
                        dtbilltype.Rows.Add(Drobillcash);

                    }
                    if (dtablebilloption.Rows[0]["CNC_CREDITTYPE"].ToString() == "Y")
                    {
                        DataRow Dr_credit = dtbilltype.NewRow();
                        Dr_credit["value"] = "R";
                        Dr_credit["desc"] = "Credit";
                        dtbilltype.Rows.Add(Dr_credit);
                    }
                    if (dtablebilloption.Rows[0]["CNC_COMPLITYPE"].ToString() == "Y")
                    {
                        DataRow Dr_complit = dtbilltype.NewRow();
                        Dr_complit["value"] = "M";
                        Dr_complit["desc"] = "Complimentary";
                        dtbilltype.Rows.Add(Dr_complit);
                    }
                    if (dtablebilloption.Rows[0]["CNC_OPCREDITTYPE"].ToString() == "Y")
                    {
                        DataRow Dr_opcredit = dtbilltype.NewRow();
                        Dr_opcredit["value"] = "O";
                        Dr_opcredit["desc"] = "OpCredit";
                        dtbilltype.Rows.Add(Dr_opcredit);
                    }
                    ddlBill.DataSource = dtbilltype;
                    ddlBill.DataTextField = "desc";
                    ddlBill.DataValueField = "value";
                    ddlBill.DataBind();
                }

                // Disables every .enable element on the client at the start; hdnedit S marks a new
                // bill, and the E set further down marks an existing one.
                _genFun.RunScript(this, "$('.enable').attr('disabled', 'disabled');", true);
                hdnedit.Value = "S";
                hdnopccashcollect.Value = "N";
                hdnrpccancel.Value = "";
                // Session UserCode must be set, because ToString on a missing value throws here
                // and the catch then ends the load.
                LoadAuthority(Session["UserCode"].ToString());

                DataTable dtbDate = OPBillBLL.GetDate();
                if (dtbDate.Rows.Count > 0)
                {
                    // The bill date comes from the database working date, not the server clock;
                    // Convert.ToDateTime reads the stored text with the server culture before it
                    // is reformatted as dd/MM/yyyy.
                    string wDateTime = Convert.ToDateTime(dtbDate.Rows[0]["opd_wdate"].ToString()).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    DateTime dt = DateTime.Now;
                    _genFun.ConvertToDate(wDateTime,ref dt,"dd/MM/yyyy");
                    lblBillDate.InnerText = dt.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    txttdate.Value = dt.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // The search range defaults to the ten days ending on the working date; for
                    // example, a working date on the 15th gives a from-date on the 5th of the same
                    // month.
                    txtfdate.Value = dt.AddDays(-10).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    hdnvisitdate.Value = dt.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without a working-date row, the server clock fills the same four fields.
                    lblBillDate.InnerText = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    hdnvisitdate.Value = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    txttdate.Value = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    txtfdate.Value = DateTime.Now.AddDays(-10).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                // The next bill number depends on the BLCode outlet in session, the selected bill
                // type and the hospital code, so it is fetched again whenever the type changes.
                lblBillNo.InnerText = OPBillBLL.GetRPNo(HttpContext.Current.Session["BLCode"].ToString(), ddlBill.SelectedValue, Session["HoCode"].ToString());
                FillRepeater();
                Session["OutletCode"] = Session["BLCode"];
                Session["CounterCode"] = Session["OpCounter"];
                // Opened from the outpatient side with a patient number: the patient is preloaded
                // and controls are disabled on the client, while delete, print and search are
                // hidden.
                if (Request["from"] == "op")
                {
                    hdfrom.Value = Request["from"];
                    hdnedit.Value = "S";
                    txtPatientID.Value = Request["ptno"];
                    hidPtId.Value = Request["ptno"];
                    hdptno.Value = txtPatientID.Value;
                    btndelete.Visible = false;
                    _genFun.RunScript(this, "patient();disableControls();", true);
                    btnPrint.Visible = false;
                    SearchBtn.Visible = false;
                }

                // Only the first outlet row is used; hdnopoutlet keeps its earlier value if no row
                // comes back.
                opbilloutlet = OPBillBLL.GetLabOutlet(Session["HoCode"].ToString());
                if(opbilloutlet.Rows.Count>0) 
                {
                    hdnopoutlet.Value = opbilloutlet.Rows[0]["OPC_OUCODE"].ToString();
                }

                // An rpcslno in the query string switches to edit mode E and loads that bill; when
                // id is given, it overrides the patient number kept in hidPtId.
                if (!string.IsNullOrEmpty(Request["rpcslno"]))
                {
                    hdrpcslno.Value = Request["rpcslno"];
                    hidrpcslno.Value = Request["rpcslno"];
                    hdnopcslno.Value = Request["opcslno"];
                    hdnopno.Value = Request["opno"];
                    hdnedit.Value = "E";
                    LoadBilledDeatils(Request["rpcslno"], Request["id"]);
                   
                }
                // Print mode reuses the search handler, which reads the hidrpcslno set just above,
                // so a request that has both rpcslno and type=print loads the bill in both
                // branches.
                if (Request["type"] == "print")
                {
                    hdrpcslno.Value = Request["rpcslno"];
                    hidrpcslno.Value = Request["rpcslno"];
                    hdnedit.Value = "E";
                    setsearchvalueBtn_Click(sender, e);
                }
                DisableControls();
                OPAdvanceBLL objopadvBLL=new OPAdvanceBLL();
                DataTable dtbldropdown = objopadvBLL.GetBankPaymentDetails();
                if (dtbldropdown.Rows.Count > 0)
                {
                    ddlBankpymt.DataSource = dtbldropdown;
                    ddlBankpymt.DataTextField = "Bpc_Paytypes";
                    ddlBankpymt.DataValueField = "Bp_Code";
                    ddlBankpymt.DataBind();
                }
                // The --Select-- item with value 0 is inserted after binding, so it stays first
                // even when the lookup returns no rows; 0 therefore means no choice in
                // ddlBankpymt, ddlBank and ddlSwipe.
                ddlBankpymt.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--Select--", "0"));
                dtbldropdown = objopadvBLL.GetBankDetails();
                if (dtbldropdown.Rows.Count > 0)
                {
                    ddlBank.DataSource = dtbldropdown;
                    ddlBank.DataTextField = "Bkc_Desc";
                    ddlBank.DataValueField = "Bkc_Code";
                    ddlBank.DataBind();
                }
                ddlBank.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--Select--", "0"));
                dtbldropdown = objopadvBLL.GetSwipemachines();
                if (dtbldropdown.Rows.Count > 0)
                {
                    ddlSwipe.DataSource = dtbldropdown;
                    ddlSwipe.DataTextField = "Swc_Desc";
                    // The swipe list takes its value from Bkc_Code, the same column name the bank
                    // list uses.
                    ddlSwipe.DataValueField = "Bkc_Code";
                    ddlSwipe.DataBind();
                }
                ddlSwipe.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--Select--", "0"));
            }
            // Runs on postbacks too; without a staff-credit row, the payroll flag falls back to N
            // and both customer fields to empty.
            DataTable dtbstaffcredit = OPBillBLL.GetStaffcreditcustomer();
            if (dtbstaffcredit.Rows.Count > 0)
            {
                hidPayroll.Value = dtbstaffcredit.Rows[0]["OPC_PAYROLL"].ToString();
                hidStaffCust.Value = dtbstaffcredit.Rows[0]["CUC_NAME"].ToString();
                hidStaffCucode.Value = dtbstaffcredit.Rows[0]["OPC_STAFFCRCOCODE"].ToString();
            }
            else
            {
                hidPayroll.Value = "N";
                hidStaffCust.Value ="";
                hidStaffCucode.Value ="";
            }
            // Refreshes hidRateedit on each request; the field keeps its old value when no
            // registration settings row comes back.
            editenable();
            DataTable dtParam = new RegistrationBLL().GetParamData(Session["HoCode"].ToString());
            if (dtParam.Rows.Count > 0)
            {
                // Controls[0].Controls[0] reaches lblalias in the header template, so the repeater
                // must already have been bound with a header when this runs; the label reads CPT
                // Code when the setting is Y and Alias otherwise.
                if (dtParam.Rows[0]["opc_cptentryinbilling"].ToString() == "Y")
                {
                    ((System.Web.UI.WebControls.Label)RptProcedReq.Controls[0].Controls[0].FindControl("lblalias")).Text = "CPT Code";
                }
                else
                {
                    ((System.Web.UI.WebControls.Label)RptProcedReq.Controls[0].Controls[0].FindControl("lblalias")).Text = "Alias";
                }
                hidCrround.Value = dtParam.Rows[0]["Opn_Netdecround"].ToString();
            }
            // StaffCreditSetting() is started only while hdninsslno is empty.
            if (hdninsslno.Value == "")
            {
                _genFun.RunScript(this, "StaffCreditSetting();", true);
            }
            // Runs on every request, so the copay columns are hidden again after each postback.
            _genFun.RunScript(this, "ConvertToDecimal();$('.CopayClass').hide();", true);
        }
        catch (Exception ex)
        {
            _genFun.AddToLogFile("Method : " + System.Reflection.MethodInfo.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
        }
    }

    /// <summary>
    /// Reads the hospital's GST and tax-on-net flags, with DBNull becoming N; when no settings row
    /// comes back, the hidden fields keep their markup values.
    /// </summary>
    private void LoadTaxSettings()
        {
            HospitalBLL objHospitalBLL = new HospitalBLL();
            DataTable dtbl = objHospitalBLL.GetTaxSettings(Convert.ToString(Session["HoCode"]));
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                // Interaction.IIf evaluates both branches before choosing, which does no harm here
                // because both branches are plain values.
                hdnTaxMode.Value = Convert.ToString(Interaction.IIf(Information.IsDBNull(dtbl.Rows[0]["MHC_GST"]), "N", dtbl.Rows[0]["MHC_GST"]));
                hdnTaxonNet.Value = Convert.ToString(Interaction.IIf(Information.IsDBNull(dtbl.Rows[0]["MHC_TAXONNET"]), "N", dtbl.Rows[0]["MHC_TAXONNET"]));
                // Appending "" turns a DBNull into an empty string rather than N, unlike the two
                // flags above.
                hdnUserShift.Value = dtbl.Rows[0]["MHC_USERCASHSHIFT"] + "";
                // Keeps a second copy of the tax-on-net flag as it was loaded, separate from
                // hdnTaxonNet.
                hdnOrgTaxonNet.Value = hdnTaxonNet.Value;
            }
        }

    private void editenable()
    {
        RegistrationBLL objRegistrationBLL = new RegistrationBLL();
        DataTable dtblRegistration = objRegistrationBLL.GetPatientRegistrationDetails();
        if (dtblRegistration.Rows.Count > 0)
        {
            Control riCtrl = RptProcedReq.Controls[RptProcedReq.Controls.Count - 1].Controls[0];

            // Only a setting of exactly Y allows rate editing; any other value, including DBNull
            // rendered as empty, gives N.
            if (dtblRegistration.Rows[0]["OPC_MODIFYRATE_BILLING"].ToString() == "Y")
            {
                hidRateedit.Value = "Y";
            }
            else
            {
                hidRateedit.Value = "N";
            }
        }
    }

    /// <summary>
    /// The discount authorities depend on the user code; the list always gets a --Select-- entry
    /// with value 0 at the top, even when the lookup is empty.
    /// </summary>
    private void LoadAuthority(string usercode)
    {
        OPAdvanceBLL objOpadvBLL = new OPAdvanceBLL();
        DataTable dtbl = objOpadvBLL.GetDiscountAuthority(usercode);
        DdlAuthority.DataSource = dtbl;
        DdlAuthority.DataTextField = "DAC_DESC";
        DdlAuthority.DataValueField = "DA_CODE";
        DdlAuthority.DataBind();
        DdlAuthority.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--Select--", "0"));
    }

    /// <summary>
    /// Builds a financial-year label from the working date and the start month returned by
    /// GetHON_FMONTH. A year starting in January gives the four-digit year; otherwise the label
    /// joins two two-digit years. For example, with start month 4 and a year ending in 24, a May
    /// bill date gives 2425 and a February one gives 2324. Any failure is logged and returns an
    /// empty string.
    /// </summary>
    private string GetFinYear()
    {
        string retVal = "";
        OPBillBLL _Opbill = new OPBillBLL();
        try
        {
            string wDateTime;
            DataTable dtbDate = _Opbill.GetDate();
            if (dtbDate.Rows.Count > 0)
            {
                wDateTime = Convert.ToDateTime(dtbDate.Rows[0]["opd_wdate"].ToString()).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                DateTime dt = DateTime.Now;
                _genFun.ConvertToDate(wDateTime,ref dt,"dd/MM/yyyy");
                wDateTime = dt.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            else
            {
                wDateTime = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            DateTime BillDate = default(DateTime);
            // The formatted string is parsed back into BillDate; a false return throws, and the
            // catch turns that into an empty result.
            if (!_genFun.ConvertToDate(wDateTime,ref BillDate,"dd/MM/yyyy"))
            {
                throw new Exception("Invalid Date COnversion");
            }
            int FromMonth = _Opbill.GetHON_FMONTH();
            if (FromMonth == 1)
            {
                retVal = Convert.ToString(BillDate.Year);
            }
            else if (BillDate.Month >= FromMonth)
            {
                // The month is on or after the start month, so the year began in this calendar
                // year: this year's two digits, then those digits plus one.
                retVal = BillDate.ToString("yy") + (Convert.ToInt64(BillDate.ToString("yy")) + 1).ToString();
            }
            else
            {
                // The month is before the start month, so the year began in the previous calendar
                // year: those two digits minus one, then this year's.
                retVal = (Convert.ToInt64(BillDate.ToString("yy")) - 1).ToString() + BillDate.ToString("yy");
            }
            return retVal;
        }
        catch (Exception ex)
        {
            _genFun.AddToLogFile("Method : " + System.Reflection.MethodInfo.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
            return "";
        }
    }

    /// <summary>
    /// Binds a table with columns but no rows, so the repeater renders only its templates; that
    /// gives the header label set below and the column names the item template binds to.
    /// </summary>
    private void FillRepeater(string ReqNo="")
    {
        try
        {
            DataTable _dtab = new DataTable();
            _dtab.Columns.Add("Slno");
            _dtab.Columns.Add("Procedure");
            _dtab.Columns.Add("Doctor");
            _dtab.Columns.Add("Units");
            _dtab.Columns.Add("Rate");
            _dtab.Columns.Add("Disc%");
            _dtab.Columns.Add("DiscAmt");
            _dtab.Columns.Add("NetAmt");
            _dtab.Columns.Add("Ded%");
            _dtab.Columns.Add("Deduct");
            _dtab.Columns.Add("Co%");
            _dtab.Columns.Add("CoPayAmt");
            _dtab.Columns.Add("DiscAuth");
            _dtab.Columns.Add("DiscountCategory");
            _dtab.Columns.Add("Insured");
            _dtab.Columns.Add("ItemSlno");
            _dtab.Columns.Add("OrgDisc%");
            _dtab.Columns.Add("OrgDed%");
            _dtab.Columns.Add("OrgDeduct");
            _dtab.Columns.Add("OrgCo%");
            _dtab.Columns.Add("OrgBasedOn");
            _dtab.Columns.Add("Actrate");
            _dtab.Columns.Add("Schrate");
            _dtab.Columns.Add("Rateedit");
            _dtab.Columns.Add("Alias");
            _dtab.Columns.Add("TaxDesc");
            _dtab.Columns.Add("TaxCode");
            _dtab.Columns.Add("TaxPerc");
            _dtab.Columns.Add("TotTaxAmount");
            _dtab.Columns.Add("TotTaxAmountCash");
            _dtab.Columns.Add("TotTaxAmountCredit");
            _dtab.Columns.Add("TaxSplitPerc");
            _dtab.Columns.Add("AllowZeroRate");
            RptProcedReq.DataSource = _dtab;
            RptProcedReq.DataBind();
            DataTable dtParam = new RegistrationBLL().GetParamData(Session["HoCode"].ToString());
            if (dtParam.Rows.Count > 0)
            {
                // Unlike Page_Load, this checks for null and DBNull first and leaves the label
                // unchanged when the setting is missing.
                if (dtParam.Rows[0]["opc_cptentryinbilling"] != null && !System.Convert.IsDBNull(dtParam.Rows[0]["opc_cptentryinbilling"]))
                {
                    if (dtParam.Rows[0]["opc_cptentryinbilling"].ToString() == "Y")
                    {
                        ((System.Web.UI.WebControls.Label)RptProcedReq.Controls[0].Controls[0].FindControl("lblalias")).Text = "CPT Code";
                    }
                    else
                    {
                        ((System.Web.UI.WebControls.Label)RptProcedReq.Controls[0].Controls[0].FindControl("lblalias")).Text = "Alias";
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _genFun.AddToLogFile("Method : " + System.Reflection.MethodInfo.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
        }
    }

    /// <summary>
    /// Changing the bill type fetches a new bill number, rebinds the grid, zeroes every total and
    /// hidden tax total, clears the settlement inputs, and runs patient() again with hidFromMethod
    /// set to I.
    /// </summary>
    protected void ddlBill_SelectedIndexChanged(object sender, EventArgs e)
    {
        lblBillNo.InnerText = OPBillBLL.GetRPNo(HttpContext.Current.Session["BLCode"].ToString(), ddlBill.SelectedValue, Session["HoCode"].ToString());
        
        // These columns extend FillRepeater's set with code columns, the approval and status
        // fields and the Removed, Saved and Edited flags.
        _DtData.Columns.Add("Slno");
        _DtData.Columns.Add("Procedure");
        _DtData.Columns.Add("ProcedureCode");
        _DtData.Columns.Add("doctor");
        _DtData.Columns.Add("doCode");
        _DtData.Columns.Add("Units");
        _DtData.Columns.Add("Rate");
        _DtData.Columns.Add("Disc%");
        _DtData.Columns.Add("DiscAmt");
        _DtData.Columns.Add("NetAmt");
        _DtData.Columns.Add("Ded%");
        _DtData.Columns.Add("Deduct");
        _DtData.Columns.Add("Co%");
        _DtData.Columns.Add("CoPayAmt");
        _DtData.Columns.Add("DiscAuth");
        _DtData.Columns.Add("DiscAuthCode");
        _DtData.Columns.Add("DiscountCategory");
        _DtData.Columns.Add("DiscountCategoryCode");
        _DtData.Columns.Add("Insured");
        _DtData.Columns.Add("Removed");
        _DtData.Columns.Add("Saved");
        _DtData.Columns.Add("Edited");
        _DtData.Columns.Add("ItemSlno");
        _DtData.Columns.Add("RPC_CNT");
        _DtData.Columns.Add("RPC_CODE");
        _DtData.Columns.Add("Approval");
        _DtData.Columns.Add("Status");
        _DtData.Columns.Add("OrgDisc%");
        _DtData.Columns.Add("OrgDed%");
        _DtData.Columns.Add("OrgDeduct");
        _DtData.Columns.Add("OrgCo%");
        _DtData.Columns.Add("OrgBasedOn");
        _DtData.Columns.Add("Actrate");
        _DtData.Columns.Add("Schrate");
        _DtData.Columns.Add("Rateedit");
        _DtData.Columns.Add("Alias");
        _DtData.Columns.Add("TaxDesc");
        _DtData.Columns.Add("TaxCode");
        _DtData.Columns.Add("TaxPerc");
        _DtData.Columns.Add("TotTaxAmount");
        _DtData.Columns.Add("TotTaxAmountCash");
        _DtData.Columns.Add("TotTaxAmountCredit");
        _DtData.Columns.Add("TaxSplitPerc");
        _DtData.Columns.Add("AllowZeroRate");
        RptProcedReq.DataSource = _DtData;
        RptProcedReq.DataBind();
        
        DataTable dtParam = new RegistrationBLL().GetParamData(Session["HoCode"].ToString());
        if (dtParam.Rows.Count > 0)
        {
            if (dtParam.Rows[0]["opc_cptentryinbilling"] != null && !System.Convert.IsDBNull(dtParam.Rows[0]["opc_cptentryinbilling"]))
            {
                if (dtParam.Rows[0]["opc_cptentryinbilling"].ToString() == "Y")
                {
                    ((System.Web.UI.WebControls.Label)RptProcedReq.Controls[0].Controls[0].FindControl("lblalias")).Text = "CPT Code";
                }
                else
                {
                    ((System.Web.UI.WebControls.Label)RptProcedReq.Controls[0].Controls[0].FindControl("lblalias")).Text = "Alias";
                }
            }
        }

        // Each total is reset to zero with decimalCount places and no digit grouping, for example
        // 0.000 for three places.
        lblGross.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblDiscount.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblNet.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblNonInsured.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblCoPayment.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblDuduct.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblPatientPay.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblCreditAmount.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblTax.InnerHtml = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        hidTotalTaxCash.Value = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        hidTotalTaxCredit.Value = Strings.FormatNumber("0", Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        _genFun.RunScript(this, "InitTaxSettings();", true);
        txtcashsettle.Value = "";
        txtcashPOP.Value = "";
        txtpatpayPOP.Value = "";
        DisableControls();
        hidadvance.Value = "0";
        // Cash and Complimentary bills clear and lock the customer. Credit unlocks it and sets its
        // class to Mandatory, which replaces any other class. OpCredit (O) changes neither.
        if (ddlBill.SelectedValue == "C" | ddlBill.SelectedValue == "M")
        {
            txtCustomer.Value = "";
            hidCustCode.Value = "";
            lblinsurance.InnerText = "";
            txtCustomer.Disabled = true;
            hdnsccode.Value = "";
        }
        else if (ddlBill.SelectedValue == "R")
        {
            txtCustomer.Disabled = false;
            txtCustomer.Attributes.Add("class", "Mandatory");
        }
        hidFromMethod.Value = "I";
        _genFun.RunScript(this, "patient();", true);
        
    }

    /// <summary>
    /// Shows a saved bill and its lines; an unknown serial number leaves the page as it was.
    /// </summary>
    private void LoadBilledDeatils(string rpcslno, string id)
    {
        // Only the first header row is read.
        DataTable dtbBill = OPBillBLL.GetBill(rpcslno);
        if (dtbBill.Rows.Count == 0)
        {
            return;
        }
        DataRow drBill = dtbBill.Rows[0];
        lblBillNo.InnerText = drBill["RPC_NO"].ToString();
        lblBillDate.InnerText = Convert.ToDateTime(drBill["RPC_DATE"].ToString()).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        ddlBill.SelectedValue = drBill["RPC_TYPE"].ToString();
        txtPatientID.Value = drBill["RPC_PTNO"].ToString();
        hdptno.Value = txtPatientID.Value;
        // A supplied id takes precedence over the bill's patient number for hidPtId.
        hidPtId.Value = string.IsNullOrEmpty(id) ? txtPatientID.Value : id;
        DataTable dtbLines = OPBillBLL.GetBillLines(rpcslno);
        RptProcedReq.DataSource = dtbLines;
        RptProcedReq.DataBind();
        // Gross is recomputed as units times rate, while discount and net are summed as stored.
        // For example, lines of 2 × 50 with discount 10 and net 90, and 1 × 30 with net 30, give
        // gross 130, discount 10 and net 120. A DBNull in any of these columns makes
        // Convert.ToDecimal throw.
        decimal gross = 0, discount = 0, net = 0;
        foreach (DataRow dr in dtbLines.Rows)
        {
            gross += Convert.ToDecimal(dr["Units"]) * Convert.ToDecimal(dr["Rate"]);
            discount += Convert.ToDecimal(dr["DiscAmt"]);
            net += Convert.ToDecimal(dr["NetAmt"]);
        }
        lblGross.InnerHtml = Strings.FormatNumber(gross, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblDiscount.InnerHtml = Strings.FormatNumber(discount, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        lblNet.InnerHtml = Strings.FormatNumber(net, Convert.ToInt32(decimalCount), TriState.UseDefault, TriState.UseDefault, TriState.False);
        // Credit bills show the customer and put the whole net in the credit amount; every other
        // type shows it as the patient's payable. The remaining totals keep their previous text.
        if (ddlBill.SelectedValue == "R")
        {
            txtCustomer.Value = drBill["CUC_NAME"].ToString();
            hidCustCode.Value = drBill["RPC_CUCODE"].ToString();
            lblCreditAmount.InnerHtml = lblNet.InnerHtml;
        }
        else
        {
            lblPatientPay.InnerHtml = lblNet.InnerHtml;
        }
    }

    /// <summary>
    /// Loads the bill whose serial number is in hidrpcslno.
    /// </summary>
    protected void setsearchvalueBtn_Click(object sender, EventArgs e)
    {
        // Passing an empty id makes hidPtId equal to the bill's patient number.
        LoadBilledDeatils(hidrpcslno.Value, "");
    }

    /// <summary>
    /// The settlement fields stay disabled until a patient or bill is loaded.
    /// </summary>
    private void DisableControls()
    {
        txtcashsettle.Disabled = true;
        txtcashPOP.Disabled = true;
        txtpatpayPOP.Disabled = true;
    }

    /// <summary>
    /// The patient's name and insurer for patient() in the client script; null for an unknown number.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static Dictionary<string, string> GetPatient(string ptno)
    {
        // Being static, the method has no access to the page's controls. Each column name becomes
        // a key mapped to the first row's value as a string, so DBNull gives an empty string; any
        // further matching rows are ignored.
        DataTable dtbl = new RegistrationBLL().GetPatient(ptno);
        if (dtbl.Rows.Count == 0)
        {
            return null;
        }
        return dtbl.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => dtbl.Rows[0][c].ToString());
    }
}
