<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILCommissionCycleProcess.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.ILCommissionCycleProcess" Title="Commission Cycle Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Cycle Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Channel Id / Batch no <input type="text" name="p2" /></label>
            <label>Model Id / Channel id <input type="text" name="p3" /></label>
            <label>Channel model id <input type="text" name="p4" /></label>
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
        </fieldset>
        <button type="button" data-route="api/ILCommissionCycleProcess/UnlockRecord">Unlock Record</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetSavedDetail" data-target="#detail">Get Saved Detail</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetCommissionCycleData" data-target="#detail">Get Commission Cycle Data</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetCommissionCycleDetail?o={o}&p1={p1}&p2={p2}" data-method="get">Get Commission Cycle Detail</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetLookUpForEntry" data-target="#detail">Get Look Up For Entry</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetSavedHeader" data-target="#detail">Get Saved Header</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/CheckHeaderLockFlag" data-target="#detail">Check Header Lock Flag</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/SaveDetail">Save Detail</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/DeleteDetail">Delete Detail</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/UpdateDetail">Update Detail</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/UpdateILCommisionHeader">Update ILCommision Header</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILCommissionCycleProcess/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
