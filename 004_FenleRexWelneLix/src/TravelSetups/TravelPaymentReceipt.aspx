<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TravelPaymentReceipt.aspx.cs" Inherits="FenleRex.WelneLix.TravelSetups.TravelPaymentReceipt" Title="Travel Payment Receipt" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Travel Payment Receipt</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("TRAVEL_PR_HEADER_T") %>" />
        <input type="hidden" name="snofield" value="PR_NO" />
        <input type="hidden" name="datefields" value="PR_DATE,FROM_DATE,TO_DATE,INSTRUMENT_DATE" />
        <input type="hidden" name="ExtraClause" data-template="where PR_NO={PR_NO} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: Session["APP_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
        <input type="hidden" name="USERNAME" value="<%: Session["USERNAME"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Receipt no <input type="number" name="PR_NO" data-column /></label>
            <label>Receipt date (dd/mm/yyyy) <input type="text" name="PR_DATE" data-column /></label>
            <label>Agent <select name="AGENT" data-column data-source="api/TravelPolicy/GetApprovedAgents" data-method="post" data-body='{"o":"{o}","p1":"{b}"}' data-value="USERID" data-text="USERNAME"></select></label>
            <label>Invoice <select name="INVOICE_NO" data-column data-source="api/TravelPolicy/GetInvoiceDataAgainstAgent" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{AGENT}"}' data-value="INVOICE_NO" data-text="INVOICE_NO"></select></label>
            <label>From (dd/mm/yyyy) <input type="text" name="FROM_DATE" data-column /></label>
            <label>To (dd/mm/yyyy) <input type="text" name="TO_DATE" data-column /></label>
            <label>Instrument type <input type="text" name="INSTRUMENT_TYPE" data-column /></label>
            <label>Instrument number <input type="text" name="INSTRUMENT_NUMBER" data-column /></label>
            <label>Instrument date (dd/mm/yyyy) <input type="text" name="INSTRUMENT_DATE" data-column /></label>
            <label>Instrument amount <input type="number" step="any" name="INSTRUMENT_AMOUNT" data-column /></label>
            <label>Bank code <input type="number" name="BANK_CODE" data-column /></label>
            <label>Bank account <input type="text" name="BANK_ACCOUNT" data-column /></label>
            <label>Drawn on bank <input type="text" name="DRAWN_ON_BANK" data-column /></label>
            <label>Remarks <input type="text" name="REMARKS" data-column /></label>
            <label>Invoice contribution <input type="number" step="any" name="TOTAL_CONTRIBUTION" /></label>
            <label>Invoice payable <input type="number" step="any" name="TOTAL_PAYABLE" /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save receipt</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update receipt</button>
        <button type="button" data-route="api/TravelPolicy/GetTravelReceiptDataAgainstAgent" data-body='{"o":"{o}","b":"{b}","p1":"{AGENT}","p2":"{INVOICE_NO}","p3":"{PR_NO}"}' data-target="#invoice">Invoice balance</button>
        <button type="button" data-route="api/TravelPolicy/SaveTravelPRDetail" data-body='{"OrgId":"{o}","BranchId":"{b}","PR_NO":"{PR_NO}","PRDetails":[{"ORG_ID":"{o}","INVOICE_NO":"{INVOICE_NO}","TOTAL_CONTRIBUTION":"{TOTAL_CONTRIBUTION}","TOTAL_PAYABLE":"{TOTAL_PAYABLE}","INSTRUMENT_AMOUNT":"{INSTRUMENT_AMOUNT}","CREATED_BY":"{USERNAME}"}]}'>Apply to invoice</button>
        <button type="button" data-route="api/TravelPolicy/UpdateTravelPolicyPRTag" data-confirm="Post this receipt?">Post receipt</button>
        <button type="button" data-route="api/TravelPolicy/ClearPR">Clear</button>
        <button type="button" data-route="api/TravelPolicy/UpdatePRClearanceTag">Settle invoice</button>
        <button type="button" data-route="api/TravelPolicy/UnlockPR">Unlock</button>
        <button type="button" data-route="api/TravelPolicy/DeletePR" data-confirm="Delete this receipt?">Delete receipt</button>
        <button type="button" data-clear>New</button>
        <table id="invoice" data-columns="INVOICE_NO,INVOICE_DATE,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,PAID_AMOUNT,REMAINING_AMOUNT,PAYABLE_LEFT"></table>
        <table data-source="api/TravelPolicy/LoadTravelPRDetailGrid" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{PR_NO}","p2":"{INVOICE_NO}"}' data-columns="PR_NO,INVOICE_NO,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,INSTRUMENT_AMOUNT,SETTLED_AMOUNT,PAYABLE_LEFT"></table>
        <table data-source="api/TravelPolicy/LoadLookUpForEntry" data-method="post" data-body='{"o":"{o}","a":"{a}","p2":"{b}"}' data-columns="PR_NO,PR_DATE,AGENT,INVOICE_NO,I_TYPE,INSTRUMENT_AMOUNT,TOTAL_PAID,REMAINING_AMOUNT,POST_FLAG,SETTLED_TAG"></table>
    </div>
</asp:Content>
