<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILCommissionCycleSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.ILCommissionCycleSetup" Title="Commission Cycle Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Cycle Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Batch no <input type="text" name="p2" /></label>
            <label>Channel id <input type="text" name="p3" /></label>
            <label>Channel model id <input type="text" name="p4" /></label>
            <label>Date From <input type="text" name="p5" /></label>
            <label>Date To <input type="text" name="p6" /></label>
        </fieldset>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetCommissionCycleDetail?o={o}&p1={p1}&p2={p2}" data-method="get">Get Commission Cycle Detail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILCommissionCycleProcess/GetCommissionCycleData" data-method="post"></table>
    </div>
</asp:Content>
