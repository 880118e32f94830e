<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="OrderEntry.aspx.cs" Inherits="FenleRex.WelneLix.Investment.OrderEntry" Title="Order Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Order Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="ApplicationId" value="<%: Session["APP_ID"] %>" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <label>Order no <input type="number" name="Order_No" /></label>
            <label>Trade type <select name="TradeType"><option value="Ready">Ready</option><option value="Future">Future</option></select></label>
            <label>Transaction type <select name="TransactionType"><option value="Buy">Buy</option><option value="Sell">Sell</option></select></label>
            <label>Quantity <input type="number" name="Quantity" /></label>
            <label>Price <input type="number" step="any" name="Price" /></label>
            <label>Order date (yyyy/mm/dd) <input type="text" name="OrderDate" /></label>
        </fieldset>
        <button type="button" data-route="api/INVCommonController/SaveOrderDetails">Save</button>
        <button type="button" data-route="api/INVCommonController/{Order_No}/Delete/{ORG_ID}?orderNo={Order_No}" data-method="get" data-confirm="Delete this order?">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/INVCommonController/GetOrderDetails" data-columns="ORG_ID,TRANSACTION_TYPE,TRADE_TYPE,PRICE,QUANTITY"></table>
    </div>
</asp:Content>
