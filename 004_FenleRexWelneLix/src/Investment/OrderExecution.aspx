<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="OrderExecution.aspx.cs" Inherits="FenleRex.WelneLix.Investment.OrderExecution" Title="Order Execution" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Order Execution</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="ApplicationId" value="<%: Session["APP_ID"] %>" />
            <label>Order no <input type="number" name="Order_No" /></label>
            <label>Trade type <select name="TradeType"><option value="Ready">Ready</option><option value="Future">Future</option></select></label>
            <label>Transaction type <select name="TransactionType"><option value="Buy">Buy</option><option value="Sell">Sell</option></select></label>
            <label>Executed quantity <input type="number" name="Quantity" /></label>
            <label>Executed price <input type="number" step="any" name="Price" /></label>
            <label>Execution date (dd/mm/yyyy) <input type="text" name="OrderDate" /></label>
        </fieldset>
        <button type="button" data-route="api/INVCommonController/UpdateOrderDetails">Execute</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/INVCommonController/GetOrderDetails" data-columns="ORG_ID,TRANSACTION_TYPE,TRADE_TYPE,PRICE,QUANTITY"></table>
    </div>
</asp:Content>
