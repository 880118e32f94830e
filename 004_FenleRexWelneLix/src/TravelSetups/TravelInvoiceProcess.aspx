<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TravelInvoiceProcess.aspx.cs" Inherits="FenleRex.WelneLix.TravelSetups.TravelInvoiceProcess" Title="Travel Invoice Process" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Travel Invoice Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("TRAVEL_INVOICE_HEADER_T") %>" />
        <input type="hidden" name="snofield" value="INVOICE_NO" />
        <input type="hidden" name="datefields" value="INVOICE_DATE,FROM_DATE,TO_DATE" />
        <input type="hidden" name="ExtraClause" data-template="where INVOICE_NO={INVOICE_NO} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
        <input type="hidden" name="USERNAME" value="<%: Session["USERNAME"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Invoice no <input type="number" name="INVOICE_NO" data-column /></label>
            <label>Invoice date (dd/mm/yyyy) <input type="text" name="INVOICE_DATE" data-column /></label>
            <label>Agent <select name="AGENT" data-column data-source="api/TravelPolicy/GetApprovedAgents" data-method="post" data-body='{"o":"{o}","p1":"{b}"}' data-value="USERID" data-text="USERNAME"></select></label>
            <label>Commission type <select name="COMMISSION_TYPE" data-column><option value="P">Percentage</option><option value="A">Amount</option></select></label>
            <label>From (dd/mm/yyyy) <input type="text" name="FROM_DATE" data-column /></label>
            <label>To (dd/mm/yyyy) <input type="text" name="TO_DATE" data-column /></label>
            <label>Total contribution <input type="number" step="any" name="TOTAL_CONTRIBUTION" data-column /></label>
            <label>Total payable <input type="number" step="any" name="TOTAL_PAYABLE" data-column /></label>
            <input type="hidden" name="LOCK_FLAG" data-column value="N" />
            <input type="hidden" name="POST_FLAG" data-column value="N" />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save invoice</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update invoice</button>
        <button type="button" data-route="api/TravelPolicy/GetTravelPolicyDataAgainstAgent" data-body='{"o":"{o}","b":"{b}","p1":"{AGENT}","p2":"{FROM_DATE}","p3":"{TO_DATE}"}' data-target="#policies">Policies of the agent</button>
        <fieldset>
            <label>Policy number <input type="text" name="POLICY_NUMBER" /></label>
            <label>Contribution <input type="number" step="any" name="D_CONTRIBUTION" /></label>
            <label>Agent commission <input type="number" step="any" name="AGENT_COMMISSION" /></label>
            <label>Agent amount <input type="number" step="any" name="AGENT_AMOUNT" /></label>
            <label>Payable <input type="number" step="any" name="D_PAYABLE" /></label>
            <label>Serial no <input type="number" name="SERIAL_NO" /></label>
        </fieldset>
        <button type="button" data-route="api/TravelPolicy/SaveTravelInvoiceDetail" data-body='{"OrgId":"{o}","BranchId":"{b}","INVOICE_NO":"{INVOICE_NO}","InvoiceDetails":[{"ORG_ID":"{o}","POLICY_NUMBER":"{POLICY_NUMBER}","TOTAL_CONTRIBUTION":"{D_CONTRIBUTION}","AGENT_COMMISSION":"{AGENT_COMMISSION}","AGENT_AMOUNT":"{AGENT_AMOUNT}","TOTAL_PAYABLE":"{D_PAYABLE}","AGENT":"{AGENT}","CREATED_BY":"{USERNAME}"}]}'>Add policy to invoice</button>
        <button type="button" data-route="api/TravelPolicy/DeleteInvoiceDetail" data-body='{"OrgId":"{o}","BranchId":"{b}","INVOICE_NO":"{INVOICE_NO}","InvoiceDetails":[{"ORG_ID":"{o}","INVOICE_NO":"{INVOICE_NO}","SERIAL_NO":"{SERIAL_NO}","POLICY_NUMBER":"{POLICY_NUMBER}"}]}' data-confirm="Remove this policy from the invoice?">Remove policy</button>
        <button type="button" data-route="api/TravelPolicy/UpdateInvoicePostTag" data-confirm="Post this invoice?">Post invoice</button>
        <button type="button" data-route="api/TravelPolicy/DeleteInvoice" data-confirm="Delete this invoice?">Delete invoice</button>
        <button type="button" data-route="api/TravelPolicy/CheckHeaderLockFlag" data-body='{"o":"{o}","b":"{b}","p1":"{INVOICE_NO}"}' data-target="#lock">Lock flag</button>
        <button type="button" data-clear>New</button>
        <table id="policies" data-columns="POLICY_NUMBER,FULL_NAME,CONTRIBUTION_AMOUNT,AGENT_COMISSION,PARENT_COMMISSION,CREATION_DATE_DISPLAY"></table>
        <table id="lock"></table>
        <table data-source="api/TravelPolicy/LoadTravelInvoiceDetailGrid" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{INVOICE_NO}"}' data-columns="SERIAL_NO,POLICY_NUMBER,TOTAL_CONTRIBUTION,AGENT_COMMISSION,AGENT_AMOUNT,TOTAL_PAYABLE,USERNAME"></table>
        <table data-source="api/TravelPolicy/GetLookUp" data-method="post" data-body='{"o":"{o}","p1":"{b}"}' data-columns="INVOICE_NO,INVOICE_DATE_DISPLAY,USERNAME,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,POST_FLAG,POST_DATE_DISPLAY"></table>
    </div>
</asp:Content>
