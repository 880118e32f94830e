<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CommisionCycleProcessHoldingULIP.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.CommisionCycleProcessHoldingULIP" Title="Commission Cycle Process Holding (ULIP)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Cycle Process Holding (ULIP)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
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
        <button type="button" data-route="api/ILCommissionCycleProcess/UpdateDocCommisionCycleUlip">Update Doc Commision Cycle Ulip</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/CheckHoldFlagOnLock" data-target="#detail">Check Hold Flag On Lock</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILCommissionCycleProcess/GetLookUpForHold" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
