// Each test talks HTTP to the page as start.sh serves it on a fresh sample database (db/schema.sql).
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test builds its own HttpClient, and those that sign in get their own session.
/// </summary>
public class OPBillingTests
{
    /// <summary>
    /// The cookie container carries the session cookie into later requests, and the default handler
    /// follows the sign-in redirect, so with an empty query the returned page is the billing page
    /// itself.
    /// </summary>
    static async Task<(HttpClient, string)> SignIn(string counter, string query = "")
    {
        HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        string page = await client.GetStringAsync("Login.aspx?UserCode=U1&HoCode=H1&BLCode=B1&OpCounter=" + counter);
        return (client, query == "" ? page : await client.GetStringAsync("OPBilling.aspx?" + query));
    }

    /// <summary>
    /// Finds the element by id and takes the first value attribute after it in the same tag, so id
    /// must come before value; with no match the result is "", e.g. &lt;input id="hidDecimal"
    /// value="2" /&gt; gives "2".
    /// </summary>
    static string Value(string page, string id) => Regex.Match(page, "id=\"" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;

    /// <summary>
    /// Takes only the text right after the element's opening tag up to the next '&lt;', e.g.
    /// &lt;span id="lblBillNo"&gt;2&lt;/span&gt; gives "2".
    /// </summary>
    static string Text(string page, string id) => Regex.Match(page, "id=\"" + id + "\">([^<]*)<").Groups[1].Value;

    /// <summary>
    /// Returns the whole opening tag, or "" when the element is not rendered, so callers can test
    /// both attributes and absence.
    /// </summary>
    static string Tag(string page, string id) => Regex.Match(page, "<[^<]*id=\"" + id + "\"[^>]*>").Value;

    /// <summary>
    /// Singleline lets .*? cross line breaks and the lazy match stops at the first &lt;/select&gt;;
    /// a missing list gives an empty array.
    /// </summary>
    static string[] Options(string page, string id) =>
        Regex.Matches(Regex.Match(page, "id=\"" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value, "<option[^>]*>([^<]*)<")
            .Select(m => m.Groups[1].Value).ToArray();

    static async Task<string> PostBack(HttpClient client, string page, string target, string value)
    {
        // A WebForms postback names the changed control in __EVENTTARGET and sends its new value;
        // no other field of the form is sent.
        Dictionary<string, string> form = new Dictionary<string, string> { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = "", [target] = value };
        foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION", "__VIEWSTATEGENERATOR" })
        {
            // State fields are copied from the previous response only when it rendered them, so
            // the server can rebuild its controls from that state.
            if (page.Contains("id=\"" + name + "\""))
            {
                form[name] = Value(page, name);
            }
        }
        HttpResponseMessage response = await client.PostAsync("OPBilling.aspx", new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task NewBillShowsCounterBillTypesNumberDatesListsAndSettings()
    {
        (_, string page) = await SignIn("C2");
        Assert.Equal(new[] { "Cash", "Credit", "Complimentary", "OpCredit" }, Options(page, "ddlBill"));
        Assert.Equal("2", Text(page, "lblBillNo"));
        Assert.Equal("15/03/2026", Text(page, "lblBillDate"));
        Assert.Equal("05/03/2026", Value(page, "txtfdate"));
        Assert.Equal("CPT Code", Text(page, "RptProcedReq_ctl00_lblalias"));
        foreach (string list in new[] { "ddlBankpymt", "ddlBank", "ddlSwipe", "DdlAuthority" })
        {
            // The first option is the placeholder and the list holds two more entries, hence a
            // length of 3.
            Assert.Equal(new[] { "--Select--" }, Options(page, list).Take(1));
            Assert.Equal(3, Options(page, list).Length);
        }
        Assert.Equal(("2", "Y", "N", "Y", "0.5", "Y", "CU1", "S"), (Value(page, "hidDecimal"), Value(page, "hdnTaxMode"), Value(page, "hdnOrgTaxonNet"),
            Value(page, "hidRateedit"), Value(page, "hidCrround"), Value(page, "hidPayroll"), Value(page, "hidStaffCucode"), Value(page, "hdnedit")));
        // The startup scripts must appear in this exact order and with no separators beyond their
        // own semicolons.
        Assert.Contains("$('.enable').attr('disabled', 'disabled');StaffCreditSetting();ConvertToDecimal();", page);
    }

    [Fact]
    public async Task SavedCreditBillOpensForEditingWithItsLinesAndTotals()
    {
        (_, string page) = await SignIn("C1", "rpcslno=2&opcslno=5&opno=7&id=P9");
        Assert.Equal(("5", "E", "5", "7", "P2", "P9", "Star Insurance", "CU2"), (Text(page, "lblBillNo"), Value(page, "hdnedit"), Value(page, "hdnopcslno"),
            Value(page, "hdnopno"), Value(page, "txtPatientID"), Value(page, "hidPtId"), Value(page, "txtCustomer"), Value(page, "hidCustCode")));
        Assert.Contains("<option selected=\"selected\" value=\"R\">", page);
        Assert.Contains("<td>Chest X-ray</td>", page);
        Assert.Contains("<td>Ultrasound abdomen</td>", page);
        // For this credit bill the credit amount equals the net and the patient-pay label stays
        // empty.
        Assert.Equal(("14/03/2026", "1000.00", "40.00", "960.00", "960.00", ""), (Text(page, "lblBillDate"), Text(page, "lblGross"), Text(page, "lblDiscount"),
            Text(page, "lblNet"), Text(page, "lblCreditAmount"), Text(page, "lblPatientPay")));
    }

    [Fact]
    public async Task PrintModeLoadsTheCashBill()
    {
        (_, string page) = await SignIn("C1", "type=print&rpcslno=1");
        Assert.Equal(("1", "E", "1", "P1", "250.00", "240.00", ""), (Text(page, "lblBillNo"), Value(page, "hdnedit"), Value(page, "hidrpcslno"),
            Value(page, "hidPtId"), Text(page, "lblGross"), Text(page, "lblPatientPay"), Text(page, "lblCreditAmount")));
        Assert.Contains("<td>Complete blood count</td>", page);
    }

    [Fact]
    public async Task FromTheOPScreenThePatientIsSetAndDeletePrintSearchAreHidden()
    {
        (_, string page) = await SignIn("C1", "from=op&ptno=P1");
        Assert.Equal(("P1", "P1", "P1", "op"), (Value(page, "txtPatientID"), Value(page, "hidPtId"), Value(page, "hdptno"), Value(page, "hdfrom")));
        Assert.Equal("", Tag(page, "btndelete") + Tag(page, "btnPrint") + Tag(page, "SearchBtn"));
        Assert.Contains("patient();disableControls();", page);
    }

    [Fact]
    public async Task ChangingTheBillTypeGetsItsNumberAndClearsTheBill()
    {
        (HttpClient client, string page) = await SignIn("C1", "type=print&rpcslno=1");
        page = await PostBack(client, page, "ddlBill", "R");
        // Changing the type from the loaded cash bill fetches type R's next number and resets the
        // totals to zero.
        Assert.Equal(("6", "0.00", "0.00", "0.00"), (Text(page, "lblBillNo"), Text(page, "lblGross"), Text(page, "lblNet"), Text(page, "lblPatientPay")));
        Assert.DoesNotContain("<td>Complete blood count</td>", page);
        Assert.DoesNotContain("disabled", Tag(page, "txtCustomer"));
        Assert.Contains("Mandatory", Tag(page, "txtCustomer"));
        Assert.Contains("InitTaxSettings();", page);
        Assert.Contains("patient();", page);
        page = await PostBack(client, page, "ddlBill", "C");
        // Switching back recomputes the number for type C, so it is again "2".
        Assert.Equal("2", Text(page, "lblBillNo"));
        Assert.Contains("disabled", Tag(page, "txtCustomer"));
    }

    [Fact]
    public async Task CounterWithoutParametersHasNoBillTypes()
    {
        (_, string page) = await SignIn("C9");
        // Counter C9 has no parameter row, so the type list is empty and the number falls back to
        // "1".
        Assert.Empty(Options(page, "ddlBill"));
        Assert.Equal("1", Text(page, "lblBillNo"));
    }

    [Fact]
    public async Task WithoutSignInThePageSendsToLogin()
    {
        // Redirects are not followed so the 302 itself can be checked, and without cookies there
        // is no session.
        HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage response = await client.GetAsync("http://127.0.0.1:8080/OPBilling.aspx");
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        Assert.EndsWith("/Login.aspx", response.Headers.Location!.ToString());
    }

    [Fact]
    public async Task PatientLookupGivesTheNameAndInsurerOrNullForAnUnknownNumber()
    {
        HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        // Calls the page method with a JSON body {"ptno": ...}; the reply wraps the result in a
        // "d" property.
        Func<string, Task<string>> lookUp = async ptno => await (await client.PostAsync("OPBilling.aspx/GetPatient",
            new StringContent("{\"ptno\":\"" + ptno + "\"}", System.Text.Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
        Assert.Equal("{\"d\":{\"PT_NAME\":\"Ravi Kumar\",\"CUC_CODE\":\"CU2\",\"CUC_NAME\":\"Star Insurance\"}}", await lookUp("P2"));
        // An unknown patient number is answered with null inside "d".
        Assert.Equal("{\"d\":null}", await lookUp("P404"));
    }
}
