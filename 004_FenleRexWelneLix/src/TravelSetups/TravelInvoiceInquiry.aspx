<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TravelInvoiceInquiry.aspx.cs" Inherits="FenleRex.WelneLix.TravelSetups.TravelInvoiceInquiry" Title="Travel Invoice Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Travel Invoice Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <label>Invoice no <input type="number" name="INVOICE_NO" /></label>
            <label>Agent <select name="AGENT" data-source="api/TravelPolicy/GetApprovedAgents" data-method="post" data-body='{"o":"{o}","p1":"{b}"}' data-value="USERID" data-text="USERNAME"></select></label>
        </fieldset>
        <button type="button" data-route="api/TravelPolicy/GetSavedInvoiceHeader" data-body='{"o":"{o}","p1":"{INVOICE_NO}","p2":"{b}"}' data-target="#header">Invoice</button>
        <button type="button" data-route="api/TravelPolicy/GetInvoiceDataAgainstAgent" data-body='{"o":"{o}","b":"{b}","p1":"{AGENT}"}' data-target="#posted">Posted invoices of the agent</button>
        <button type="button" data-clear>New</button>
        <table id="header" data-columns="INVOICE_NO,INVOICE_DATE,AGENT,FROM_DATE,TO_DATE,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,LOCK_FLAG,POST_FLAG,POSTED_USER_NAME"></table>
        <table id="posted" data-columns="INVOICE_NO,INVOICE_DATE,AGENT,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,POST_FLAG,SETTLED_TAG"></table>
        <table data-source="api/TravelPolicy/LoadTravelInvoiceDetailGrid" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{INVOICE_NO}"}' data-columns="SERIAL_NO,POLICY_NUMBER,TOTAL_CONTRIBUTION,AGENT_COMMISSION,AGENT_AMOUNT,TOTAL_PAYABLE,USERNAME"></table>
        <table data-source="api/TravelPolicy/GetLookUp" data-method="post" data-body='{"o":"{o}","p1":"{b}"}' data-columns="INVOICE_NO,INVOICE_DATE_DISPLAY,USERNAME,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,POST_FLAG,POST_DATE_DISPLAY,SETTLED_TAG"></table>
    </div>
</asp:Content>
