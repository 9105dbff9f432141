<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="OPBilling.aspx.cs" Inherits="OP_OPBilling" %>
<!DOCTYPE html>
<html>
<head>
    <title>OP Billing</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="Scripts/OPBilling.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <p>
        Bill type <asp:DropDownList ID="ddlBill" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBill_SelectedIndexChanged" />
        Bill No <span id="lblBillNo" runat="server"></span>
        Date <span id="lblBillDate" runat="server"></span>
    </p>
    <p>
        Patient No <input type="text" id="txtPatientID" runat="server" /> <span id="lblPatientName"></span>
        Customer <input type="text" id="txtCustomer" runat="server" />
        <span id="lblinsurance" runat="server"></span>
    </p>
    <p>
        From <input type="text" id="txtfdate" runat="server" />
        To <input type="text" id="txttdate" runat="server" />
        <input type="button" id="SearchBtn" runat="server" value="Search" />
    </p>
    <asp:Repeater ID="RptProcedReq" runat="server">
        <HeaderTemplate>
            <table>
                <tr><th>Sl No</th><th><asp:Label ID="lblalias" runat="server" Text="Alias" /></th><th>Procedure</th><th>Doctor</th><th>Units</th><th>Rate</th><th>Disc%</th><th>Disc Amt</th><th>Net Amt</th><th class="CopayClass">Co%</th><th class="CopayClass">Co-pay Amt</th></tr>
        </HeaderTemplate>
        <ItemTemplate>
                <tr><td><%# Eval("Slno") %></td><td><%# Eval("Alias") %></td><td><%# Eval("Procedure") %></td><td><%# Eval("Doctor") %></td><td><%# Eval("Units") %></td><td><%# Eval("Rate") %></td><td><%# Eval("Disc%") %></td><td><%# Eval("DiscAmt") %></td><td><%# Eval("NetAmt") %></td><td class="CopayClass"><%# Eval("Co%") %></td><td class="CopayClass"><%# Eval("CoPayAmt") %></td></tr>
        </ItemTemplate>
        <FooterTemplate>
            </table>
        </FooterTemplate>
    </asp:Repeater>
    <p>
        Gross <span id="lblGross" runat="server"></span>
        Discount <span id="lblDiscount" runat="server"></span>
        Net <span id="lblNet" runat="server"></span>
        Non-insured <span id="lblNonInsured" runat="server"></span>
        Co-payment <span id="lblCoPayment" runat="server"></span>
        Deduction <span id="lblDuduct" runat="server"></span>
        Patient pays <span id="lblPatientPay" runat="server"></span>
        Credit <span id="lblCreditAmount" runat="server"></span>
        <span>Tax <span id="lblTax" runat="server"></span></span>
    </p>
    <p>
        Cash <input type="text" id="txtcashsettle" runat="server" class="enable" />
        Cash paid <input type="text" id="txtcashPOP" runat="server" class="enable" />
        Patient pays <input type="text" id="txtpatpayPOP" runat="server" class="enable" />
        Bank payment <asp:DropDownList ID="ddlBankpymt" runat="server" CssClass="enable" />
        Bank <asp:DropDownList ID="ddlBank" runat="server" CssClass="enable" />
        Card machine <asp:DropDownList ID="ddlSwipe" runat="server" CssClass="enable" />
        Discount authority <asp:DropDownList ID="DdlAuthority" runat="server" CssClass="enable" />
    </p>
    <p>
        <input type="button" id="btndelete" runat="server" value="Delete" class="enable" />
        <input type="button" id="btnPrint" runat="server" value="Print" class="enable" />
    </p>
    <input type="hidden" id="hidDecimal" runat="server" /><input type="hidden" id="hdnedit" runat="server" /><input type="hidden" id="hdnopccashcollect" runat="server" />
    <input type="hidden" id="hdnrpccancel" runat="server" /><input type="hidden" id="hdnvisitdate" runat="server" /><input type="hidden" id="hdfrom" runat="server" />
    <input type="hidden" id="hidPtId" runat="server" /><input type="hidden" id="hdptno" runat="server" /><input type="hidden" id="hdnopoutlet" runat="server" />
    <input type="hidden" id="hdrpcslno" runat="server" /><input type="hidden" id="hidrpcslno" runat="server" /><input type="hidden" id="hdnopcslno" runat="server" />
    <input type="hidden" id="hdnopno" runat="server" /><input type="hidden" id="hidPayroll" runat="server" /><input type="hidden" id="hidStaffCust" runat="server" />
    <input type="hidden" id="hidStaffCucode" runat="server" /><input type="hidden" id="hidCrround" runat="server" /><input type="hidden" id="hdninsslno" runat="server" />
    <input type="hidden" id="hdnTaxMode" runat="server" /><input type="hidden" id="hdnTaxonNet" runat="server" /><input type="hidden" id="hdnUserShift" runat="server" />
    <input type="hidden" id="hdnOrgTaxonNet" runat="server" /><input type="hidden" id="hidRateedit" runat="server" /><input type="hidden" id="hidTotalTaxCash" runat="server" />
    <input type="hidden" id="hidTotalTaxCredit" runat="server" /><input type="hidden" id="hidCustCode" runat="server" /><input type="hidden" id="hdnsccode" runat="server" />
    <input type="hidden" id="hidFromMethod" runat="server" /><input type="hidden" id="hidadvance" runat="server" />
</form>
</body>
</html>
