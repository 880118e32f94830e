<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILMoneyTransfer.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.MoneyTransfer.ILMoneyTransfer" Title="Money Transfer" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Money Transfer</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Money transfer id / Transfer from doc no <input type="text" name="p2" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" value="13" />
            <label>Money transfer id <input type="text" name="MONEY_TRANSFER_ID" /></label>
            <label>Posted user name <input type="text" name="POSTED_USER_NAME" /></label>
            <label>Lock flag <input type="text" name="LOCK_FLAG" /></label>
            <label>Post flag <input type="text" name="POST_FLAG" /></label>
            <label>Post date <input type="text" name="POST_DATE" /></label>
            <label>Transfer to reg amount <input type="number" step="any" name="TRANSFER_TO_REG_AMOUNT" /></label>
            <label>Transfer to adhoc amount <input type="number" step="any" name="TRANSFER_TO_ADHOC_AMOUNT" /></label>
            <label>Transfer to amount <input type="number" step="any" name="TRANSFER_TO_AMOUNT" /></label>
            <label>Transfer to doc no <input type="text" name="TRANSFER_TO_DOC_NO" /></label>
            <label>Transfer to doc no key <input type="text" name="TRANSFER_TO_DOC_NO_KEY" /></label>
            <label>Transfer from doc no <input type="text" name="TRANSFER_FROM_DOC_NO" /></label>
            <label>Transfer from doc no key <input type="text" name="TRANSFER_FROM_DOC_NO_KEY" /></label>
            <label>Get Where Cond <input type="text" name="GetWhereCond" /></label>
            <label>p3 <input type="text" name="p3" /></label>
        </fieldset>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedDetail" data-target="#detail">Get Saved Detail</button>
        <button type="button" data-route="api/ILMoneyTransfer/GetLockFlag" data-target="#detail">Get Lock Flag</button>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedHeader" data-target="#detail">Get Saved Header</button>
        <button type="button" data-route="api/ILMoneyTransfer/PostRecord">Post Record</button>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedDetailAgainstDocument" data-target="#detail">Get Saved Detail Against Document</button>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedNotes" data-target="#detail">Get Saved Notes</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILMoneyTransfer/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
