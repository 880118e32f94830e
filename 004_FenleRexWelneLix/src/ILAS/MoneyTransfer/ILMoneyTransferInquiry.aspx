<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILMoneyTransferInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.MoneyTransfer.ILMoneyTransferInquiry" Title="Money Transfer Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Money Transfer Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Money transfer id <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedHeader" data-target="#detail">Get Saved Header</button>
        <button type="button" data-route="api/ILMoneyTransfer/GetSavedDetail" data-target="#detail">Get Saved Detail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILMoneyTransfer/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
