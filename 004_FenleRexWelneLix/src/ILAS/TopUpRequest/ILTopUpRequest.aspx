<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILTopUpRequest.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.TopUpRequest.ILTopUpRequest" Title="Top-Up Request" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Top-Up Request</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Topup doc no / Top up id <input type="text" name="p2" /></label>
            <label>From Date <input type="text" name="p3" /></label>
            <label>To Date <input type="text" name="p4" /></label>
        </fieldset>
        <button type="button" data-route="api/ILTopUpRequest/GetILTopUpRequestSubmitFlag" data-target="#detail">Get ILTop Up Request Submit Flag</button>
        <button type="button" data-route="api/ILTopUpRequest/GetILTopUpRequest" data-target="#detail">Get ILTop Up Request</button>
        <button type="button" data-route="api/ILTopUpRequest/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/ILTopUpRequest/GetSavedNotes" data-target="#detail">Get Saved Notes</button>
        <button type="button" data-route="api/ILTopUpRequest/PostRecord">Post Record</button>
        <button type="button" data-clear>New</button>
        <fieldset data-section="request">
            <legend>Request (saved, then submitted to underwriting)</legend>
            <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("IL_TOPUP_REQUEST_T") %>" />
            <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildILTopUpRequest") %>" />
            <input type="hidden" name="snofield" value="TOP_UP_ID" />
            <input type="hidden" name="ExtraClause" data-template="where ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and TOP_UP_ID={TOP_UP_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Top up id <input type="text" name="TOP_UP_ID" data-column readonly /></label>
            <label>Policy <select name="TOPUP_DOC_NO_KEY" data-column data-source="api/ProposalEntry/GetPolicies" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","a":"13"}' data-value="DOC_REFERENCE_KEY" data-text="POLICYNUMBER"></select></label>
            <label>Policy no (the same policy) <select name="TOPUP_DOC_NO" data-column data-source="api/ProposalEntry/GetPolicies" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","a":"13"}' data-value="POLICYNUMBER" data-text="POLICYNUMBER"></select></label>
            <label>Request date <input type="date" name="REQUEST_DATE" data-column /></label>
            <label>Top up date <input type="date" name="TRANSFER_DATE" data-column /></label>
            <label>Top up amount <input type="number" step="any" name="TOPUP_AMOUNT" data-column /></label>
            <label>Description <input type="text" name="TOPUP_DESC" data-column /></label>
            <label>Submit to underwriting <select name="SUBMIT_FLAG" data-column><option value=""></option><option value="Y">Yes</option></select></label>
            <label>Underwriting id <input type="text" name="UNDWT_ID" data-column readonly /></label>
            <button type="button" data-route="api/DB/SaveDataSecure">Save request</button>
            <button type="button" data-route="api/DB/UpdateDataSecure">Update / submit request</button>
        </fieldset>
        <table data-source="api/ILTopUpRequest/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
