<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ViewCommisionCycleProcess.aspx.cs" Inherits="FenleRex.WelneLix.Operations.ViewCommisionCycleProcess" Title="Commission Cycle Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Cycle Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Channel Id <input type="text" name="p2" /></label>
            <label>Model Id <input type="text" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>Date From <input type="text" name="p5" /></label>
            <label>Date To <input type="text" name="p6" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Batch no <input type="number" step="any" name="BATCH_NO" /></label>
            <label>Posted user name <input type="text" name="POSTED_USER_NAME" /></label>
            <label>Post date <input type="text" name="POST_DATE" /></label>
            <label>Lock flag <input type="text" name="LOCK_FLAG" /></label>
            <label>Post flag <input type="text" name="POST_FLAG" /></label>
            <label>Hold status <input type="text" name="HOLD_STATUS" /></label>
            <label>Hold comment <input type="text" name="HOLD_COMMENT" /></label>
            <label>Release comment <input type="text" name="RELEASE_COMMENT" /></label>
            <label>Batch name <input type="text" name="BATCH_NAME" /></label>
            <label>Channel id <input type="number" step="any" name="CHANNEL_ID" /></label>
            <label>Channel model id <input type="number" step="any" name="CHANNEL_MODEL_ID" /></label>
            <label>Date From <input type="text" name="DateFrom" /></label>
            <label>Date To <input type="text" name="DateTo" /></label>
            <label>Commision cycle id <input type="number" step="any" name="COMMISION_CYCLE_ID" /></label>
            <label>Posted date <input type="text" name="POSTED_DATE" /></label>
            <label>Product code <input type="text" name="PRODUCT_CODE" /></label>
            <label>Sub product code <input type="text" name="SUB_PRODUCT_CODE" /></label>
            <label>Takaful type <input type="text" name="TAKAFUL_TYPE" /></label>
            <label>Document type <input type="text" name="DOCUMENT_TYPE" /></label>
            <label>Document no <input type="text" name="DOCUMENT_NO" /></label>
            <label>Record type <input type="text" name="RECORD_TYPE" /></label>
            <label>Document year <input type="text" name="DOCUMENT_YEAR" /></label>
            <label>Issue count <input type="text" name="ISSUE_COUNT" /></label>
            <input type="hidden" name="APPLICATION_ID" value="13" />
            <label>Endorsement no <input type="text" name="ENDORSEMENT_NO" /></label>
            <label>Get Where Cond <input type="text" name="GetWhereCond" /></label>
        </fieldset>
        <button type="button" data-route="api/CommisionCycleProcess/UpdateCommisionCycleDetail">Update Commision Cycle Detail</button>
        <button type="button" data-route="api/CommisionCycleProcess/UpdateCommisionHeader">Update Commision Header</button>
        <button type="button" data-route="api/CommisionCycleProcess/DeleteFromCommisionCycleDetail">Delete From Commision Cycle Detail</button>
        <button type="button" data-route="api/CommisionCycleProcess/SaveCommisionCycleDetail">Save Commision Cycle Detail</button>
        <button type="button" data-route="api/CommisionCycleProcess/UpdatePostingData">Update Posting Data</button>
        <button type="button" data-route="api/CommisionCycleProcess/UpdatePostingBusinessShare">Update Posting Business Share</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILCommissionCycleProcess/GetLookUp" data-method="post"></table>
    </div>
</asp:Content>
