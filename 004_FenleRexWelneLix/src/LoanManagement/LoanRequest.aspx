<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LoanRequest.aspx.cs" Inherits="FenleRex.WelneLix.LoanManagement.LoanRequest" Title="Loan Request" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Loan Request</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LOAN_REQUEST_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildLoanRequest") %>" />
        <input type="hidden" name="snofield" value="LOAN_REQ_ID" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="LoanRequest" />
        <input type="hidden" name="ExtraClause" data-template="where LOAN_REQ_ID={LOAN_REQ_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="LOAN_START_DATE,PAY_BACK_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="LOAN_REQ_ID" data-column />
            <input type="hidden" name="EMPLOYEE_ID" data-column value="<%: Session["LOGGEDEMPID"] %>" />
            <label>Loan type <select name="LOAN_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"LOAN TYPE"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Reason type <select name="LOAN_REASON_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"LOAN REASON TYPE"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Amount <input type="number" name="LOAN_AMOUNT" data-column /></label>
            <label>Instalments <input type="number" name="LOAN_INSTALLMENTS" data-column /></label>
            <label>Monthly instalment <input type="number" name="MONTHLY_INSTALLMENT" data-column /></label>
            <label>Start date (dd/mm/yyyy) <input type="text" name="LOAN_START_DATE" data-column /></label>
            <label>Pay back date (dd/mm/yyyy) <input type="text" name="PAY_BACK_DATE" data-column /></label>
            <label>Reason <input type="text" name="LOAN_REASON" data-column /></label>
            <label>Justification <input type="text" name="JUSTIFICATION" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/LeaveRequest/SubmitLoanRequestData">Submit for approval</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsHRMS/GetLoanRequestData" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"<%: Session["LOGGEDEMPID"] %>"}' data-columns="LOAN_REQ_ID,LOAN_TYPE_DESC,LOAN_AMOUNT,LOAN_START_DATE,PAY_BACK_DATE,APPROVAL_STATUS_DESC,SUPERVISOR_NAME"></table>
    </div>
</asp:Content>
