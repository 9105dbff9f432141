// Client script of OPBilling.aspx: the functions that its code-behind registers on each response.

function ConvertToDecimal() {
    var decimals = parseInt($('#hidDecimal').val(), 10) || 0;
    $('#lblGross, #lblDiscount, #lblNet, #lblNonInsured, #lblCoPayment, #lblDuduct, #lblPatientPay, #lblCreditAmount, #lblTax').each(function () {
        $(this).text((parseFloat($(this).text()) || 0).toFixed(decimals));
    });
}

function InitTaxSettings() {
    $('#hdnTaxonNet').val($('#hdnOrgTaxonNet').val());
    $('#lblTax').parent().toggle($('#hdnTaxMode').val() == 'Y');
}

// A credit bill with no customer is charged to the staff credit customer when payroll is on.
function StaffCreditSetting() {
    if ($('#hidPayroll').val() == 'Y' && $('#ddlBill').val() == 'R' && $('#hidCustCode').val() == '') {
        $('#txtCustomer').val($('#hidStaffCust').val());
        $('#hidCustCode').val($('#hidStaffCucode').val());
    }
}

// The OP screen chose the patient, so the number is not to be changed here.
function disableControls() {
    $('#txtPatientID').prop('readonly', true);
}

// Loads the patient in txtPatientID; a credit bill takes the patient's insurer as its customer.
function patient() {
    $.ajax({
        type: 'POST', url: 'OPBilling.aspx/GetPatient', contentType: 'application/json; charset=utf-8', dataType: 'json',
        data: JSON.stringify({ ptno: $('#txtPatientID').val() })
    }).done(function (result) {
        var found = result.d;
        if (!found) {
            $('#lblPatientName').text('No patient with this number');
            return;
        }
        $('#lblPatientName').text(found.PT_NAME);
        if ($('#ddlBill').val() == 'R' && found.CUC_CODE) {
            $('#txtCustomer').val(found.CUC_NAME);
            $('#hidCustCode').val(found.CUC_CODE);
            $('#lblinsurance').text(found.CUC_NAME);
        }
        $('.enable').prop('disabled', false);
        $('#hidFromMethod').val('');
    });
}
