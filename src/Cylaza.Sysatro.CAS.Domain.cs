/*
 * Business-logic classes that each run one SQL query through SqlHelper.ExecuteDataTable, binding
 * arguments in order as @p0, @p1 and so on, and hand back the resulting DataTable, a string or a
 * list. GenFunction holds request helpers: a session check that redirects to sign-in,
 * startup-script registration, exact date parsing and appending to an error log. SettingsBLL
 * builds on OPBillBLL, reading the first month of the financial year through GetHON_FMONTH on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using Cylaza.Sysatro.CAS.Core;
using CylazaFx40.Sysatro.CAS.SqlDataLayer;

namespace Cylaza.Sysatro.CAS.Domain
{
    public class GenFunction
    {
        /// <summary>
        /// A request with no signed-in user is sent to the sign-in page.
        /// </summary>
        public void CheckSession()
        {
            // The "UserCode" session value alone marks a request as signed in;
            // Response.Redirect(string) ends the response, so the caller's code after CheckSession
            // does not run for such a request.
            if (HttpContext.Current.Session["UserCode"] == null)
            {
                HttpContext.Current.Response.Redirect("~/Login.aspx");
            }
        }

        /// <summary>
        /// Each call registers under a key of its own, so every script of a request runs, in order.
        /// </summary>
        public void RunScript(Page page, string script, bool addScriptTags)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString(), script, addScriptTags);
        }

        /// <summary>
        /// Parsing uses the invariant culture and the exact format, so "15/03/2026" passes with
        /// "dd/MM/yyyy" but "15/3/2026" fails; on failure the method returns false and the caller's
        /// variable is overwritten with DateTime.MinValue.
        /// </summary>
        public bool ConvertToDate(string value, ref DateTime date, string format)
        {
            return DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        public void AddToLogFile(string message, Exception ex, string extra1, string extra2)
        {
            // Each entry is a sortable timestamp such as 2026-03-15T10:20:30, the message and the
            // exception's stack trace; a null exception throws here.
            File.AppendAllText(HttpContext.Current.Server.MapPath("~/App_Data/ErrorLog.txt"), DateTime.Now.ToString("s") + " " + message + Environment.NewLine + ex.StackTrace + Environment.NewLine);
        }
    }

    public class HospitalBLL
    {
        /// <summary>
        /// Gives one object per HOSPITAL row, ordered by HO_CODE, with only HospitalDecimal filled;
        /// a null HON_DECIMAL makes Convert.ToInt32 throw.
        /// </summary>
        public List<HospitalDto> Retrieve(Criteria criteria)
        {
            List<HospitalDto> hospitals = new List<HospitalDto>();
            foreach (DataRow dr in SqlHelper.ExecuteDataTable("SELECT HON_DECIMAL FROM HOSPITAL ORDER BY HO_CODE").Rows)
            {
                hospitals.Add(new HospitalDto { HospitalDecimal = Convert.ToInt32(dr["HON_DECIMAL"]) });
            }
            return hospitals;
        }

        public DataTable GetTaxSettings(string hoCode)
        {
            // An unknown hospital code gives an empty table rather than an error.
            return SqlHelper.ExecuteDataTable("SELECT MHC_GST, MHC_TAXONNET, MHC_USERCASHSHIFT FROM HOSPITAL WHERE HO_CODE = @p0", hoCode);
        }
    }

    public class SettingsBLL
    {
        /// <summary>
        /// A year starting in month 1 is labelled "2026"; otherwise the label is two digits of the year
        /// the financial year starts in and two of the next: "2627" on or after the first month, "2526" before.
        /// </summary>
        public string GetFinancialYear(DateTime date)
        {
            // The month comes from the first hospital by HO_CODE, not from a hospital chosen by
            // the caller.
            int fromMonth = new OPBillBLL().GetHON_FMONTH();
            if (fromMonth == 1)
            {
                return date.Year.ToString();
            }
            // With fromMonth 4, 15 March 2026 has month 3 < 4, so startYear is 2025 and the label
            // is "2526"; 15 April 2026 gives startYear 2026 and "2627".
            int startYear = date.Month >= fromMonth ? date.Year : date.Year - 1;
            // The modulo and "00" format keep two digits each, so a year starting in 2099 gives
            // "9900".
            return (startYear % 100).ToString("00") + ((startYear + 1) % 100).ToString("00");
        }
    }

    public class RegistrationBLL
    {
        public DataTable GetParamDataSub(string hoCode, string opCounter)
        {
            // A counter with no OPCOUNTER row gives an empty table.
            return SqlHelper.ExecuteDataTable("SELECT * FROM OPCOUNTER WHERE CNC_HOCODE = @p0 AND CNC_CODE = @p1", hoCode, opCounter);
        }

        public DataTable GetParamData(string hoCode)
        {
            return SqlHelper.ExecuteDataTable("SELECT * FROM OPPARAM WHERE OPC_HOCODE = @p0", hoCode);
        }

        public DataTable GetPatientRegistrationDetails()
        {
            // No hospital filter, so the table holds one row for each OPPARAM row.
            return SqlHelper.ExecuteDataTable("SELECT OPC_MODIFYRATE_BILLING FROM OPPARAM");
        }

        public DataTable GetPatient(string ptno)
        {
            // The LEFT JOIN keeps a patient with no customer, leaving CUC_CODE and CUC_NAME null;
            // an unknown number gives no rows.
            return SqlHelper.ExecuteDataTable("SELECT PT_NAME, CUC_CODE, CUC_NAME FROM PATIENT LEFT JOIN CUSTOMER ON CUC_CODE = PT_CUCODE WHERE PT_NO = @p0", ptno);
        }
    }

    public class OPBillBLL
    {
        public DataTable GetDate()
        {
            return SqlHelper.ExecuteDataTable("SELECT opd_wdate FROM OPDATE");
        }

        /// <summary>
        /// The next bill number of an outlet, bill type and hospital: one more than the highest saved.
        /// </summary>
        public string GetRPNo(string outlet, string billType, string hoCode)
        {
            // MAX over no rows is null, so IFNULL turns a first bill into 0 + 1 = "1"; with bill 5
            // saved the result is "6". The aggregate always yields one row, so Rows[0] exists.
            return Convert.ToString(SqlHelper.ExecuteDataTable("SELECT IFNULL(MAX(RPC_NO), 0) + 1 FROM RPBILL WHERE RPC_OUCODE = @p0 AND RPC_TYPE = @p1 AND RPC_HOCODE = @p2", outlet, billType, hoCode).Rows[0][0]);
        }

        public DataTable GetLabOutlet(string hoCode)
        {
            return SqlHelper.ExecuteDataTable("SELECT OPC_OUCODE FROM OPPARAM WHERE OPC_HOCODE = @p0", hoCode);
        }

        public DataTable GetStaffcreditcustomer()
        {
            // An inner join, so no row comes back when OPC_STAFFCRCOCODE matches no customer.
            return SqlHelper.ExecuteDataTable("SELECT OPC_PAYROLL, CUC_NAME, OPC_STAFFCRCOCODE FROM OPPARAM JOIN CUSTOMER ON CUC_CODE = OPC_STAFFCRCOCODE");
        }

        public int GetHON_FMONTH()
        {
            // With no HOSPITAL row, Rows[0] throws.
            return Convert.ToInt32(SqlHelper.ExecuteDataTable("SELECT HON_FMONTH FROM HOSPITAL ORDER BY HO_CODE").Rows[0][0]);
        }

        public DataTable GetBill(string rpcslno)
        {
            // The LEFT JOIN keeps a bill whose customer code matches no customer, with CUC_NAME
            // null.
            return SqlHelper.ExecuteDataTable("SELECT RPBILL.*, CUC_NAME FROM RPBILL LEFT JOIN CUSTOMER ON CUC_CODE = RPC_CUCODE WHERE RPC_SLNO = @p0", rpcslno);
        }

        public DataTable GetBillLines(string rpcslno)
        {
            // Lines come back in Slno order, the order in which they are shown.
            return SqlHelper.ExecuteDataTable("SELECT * FROM RPBILLDETAIL WHERE RPD_SLNO = @p0 ORDER BY Slno", rpcslno);
        }
    }

    public class OPAdvanceBLL
    {
        public DataTable GetBankPaymentDetails()
        {
            return SqlHelper.ExecuteDataTable("SELECT Bp_Code, Bpc_Paytypes FROM BANKPAYMENT");
        }

        public DataTable GetBankDetails()
        {
            return SqlHelper.ExecuteDataTable("SELECT Bkc_Code, Bkc_Desc FROM BANK");
        }

        /// <summary>
        /// Each card machine carries the code of its bank in Bkc_Code.
        /// </summary>
        public DataTable GetSwipemachines()
        {
            return SqlHelper.ExecuteDataTable("SELECT Swc_Code, Swc_Desc, Bkc_Code FROM SWIPEMACHINE");
        }

        public DataTable GetDiscountAuthority(string userCode)
        {
            return SqlHelper.ExecuteDataTable("SELECT DA_CODE, DAC_DESC FROM DISCAUTHORITY WHERE DA_USERCODE = @p0", userCode);
        }
    }
}
