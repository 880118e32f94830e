<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TFCEntry.aspx.cs" Inherits="FenleRex.WelneLix.Investment.TFCEntry" Title="TFC Entry" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">TFC Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("INV_TFCENTRY_T") %>" />
        <input type="hidden" name="IncludeAuditCols" value="false" />
        <input type="hidden" name="datefields" value="ISSUE_DATE,MATURITY_DATE" />
        <input type="hidden" name="duplicate_name_field" value="TRANSACTION_NO" />
        <input type="hidden" name="ExtraClause" data-template="where TRANSACTION_NO={TRANSACTION_NO} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: Session["APP_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" data-column value="<%: Session["APP_ID"] %>" />
            <label>Transaction no <input type="text" name="TRANSACTION_NO" data-column /></label>
            <label>Company <select name="COMPANY_CODE" data-column data-source="api/INVCommonController/GetCompanyData" data-method="post" data-value="COMPANY_CODE" data-text="COMPANY_NAME"></select></label>
            <label>Issue date (dd/mm/yyyy) <input type="text" name="ISSUE_DATE" data-column /></label>
            <label>Total amount <input type="number" step="any" name="TOTAL_AMOUNT" data-column /></label>
            <label>Maturity date (dd/mm/yyyy) <input type="text" name="MATURITY_DATE" data-column /></label>
            <label>Tenure <input type="text" name="TENURE" data-column /></label>
            <label>Interest type <select name="INTEREST_TYPE" data-column><option value="Fixed">Fixed</option><option value="Floating">Floating</option></select></label>
            <label>Interest rate <input type="number" step="any" name="INTEREST_RATE" data-column /></label>
            <label>Interest frequency <select name="INTEREST_FREQUENCY" data-column><option value="M">Monthly</option><option value="Q">Quarterly</option><option value="H">Half-yearly</option><option value="Y">Yearly</option></select></label>
            <label>Principal redemption <input type="text" name="PRINCIPAL_REDEMPTION" data-column /></label>
            <label>Redemption frequency <select name="REDEMPTION_FREQUENCY" data-column><option value="M">Monthly</option><option value="Q">Quarterly</option><option value="H">Half-yearly</option><option value="Y">Yearly</option></select></label>
            <label>Maturity from (dd-Mon-yyyy) <input type="text" name="p1" /></label>
            <label>Maturity to (dd-Mon-yyyy) <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/INVCommonController/GetMaturityLookUp" data-target="#list">Inquire</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-columns="TRANSACTION_NO,COMPANY_CODE,ISSUE_DATE,TOTAL_AMOUNT,MATURITY_DATE,TENURE,INTEREST_TYPE,INTEREST_RATE"></table>
    </div>
</asp:Content>
