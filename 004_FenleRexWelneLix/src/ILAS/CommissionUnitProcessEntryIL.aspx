<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CommissionUnitProcessEntryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.CommissionUnitProcessEntryIL" Title="Commission Unit Process Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Unit Process Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Process id <input type="text" name="p2" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Process id <input type="number" step="any" name="PROCESS_ID" /></label>
            <label>Process date <input type="text" name="PROCESS_DATE" /></label>
            <label>Doc reference no <input type="text" name="DOC_REFERENCE_NO" /></label>
            <label>Doc reference no key <input type="text" name="DOC_REFERENCE_NO_KEY" /></label>
            <label>Lock date <input type="text" name="LOCK_DATE" /></label>
            <label>Lock by <input type="text" name="LOCK_BY" /></label>
            <label>Lock tag <input type="text" name="LOCK_TAG" /></label>
            <label>Posted user name <input type="text" name="POSTED_USER_NAME" /></label>
            <label>Post date <input type="text" name="POST_DATE" /></label>
            <label>Posting tag <input type="text" name="POSTING_TAG" /></label>
        </fieldset>
        <button type="button" data-route="api/CommissionUnitProcess/GetCommissionUnitProcess" data-target="#detail">Get Commission Unit Process</button>
        <button type="button" data-route="api/CommissionUnitProcess/GetAdviceDataDecription?o={o}&p1={p1}&p2={p2}" data-method="get">Get Advice Data Decription</button>
        <button type="button" data-route="api/CommissionUnitProcess/SaveHeader">Save Header</button>
        <button type="button" data-route="api/CommissionUnitProcess/GetSavedHeader" data-target="#detail">Get Saved Header</button>
        <button type="button" data-route="api/CommissionUnitProcess/UpdateRecord">Update Record</button>
        <button type="button" data-route="api/CommissionUnitProcess/SaveDetail">Save Detail</button>
        <button type="button" data-route="api/CommissionUnitProcess/GetSavedDetail" data-target="#detail">Get Saved Detail</button>
        <button type="button" data-route="api/CommissionUnitProcess/UpdateDetail">Update Detail</button>
        <button type="button" data-route="api/CommissionUnitProcess/DeleteDetail">Delete Detail</button>
        <button type="button" data-route="api/CommissionUnitProcess/LockRecord">Lock Record</button>
        <button type="button" data-route="api/CommissionUnitProcess/PostRecord">Post Record</button>
        <button type="button" data-route="api/CommissionUnitProcess/UnLockRecord">Un Lock Record</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommissionUnitProcess/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
