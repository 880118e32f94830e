<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SurplusProcessEntry.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.SurplusProcessEntry" Title="Surplus Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Surplus Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <label>As at date (dd/mm/yyyy) <input type="text" name="p1" /></label>
            <label>Process date (dd/mm/yyyy) <input type="text" name="p7" /></label>
            <label>Payment mode <input type="text" name="p2" /></label>
            <label>Total amount <input type="number" name="p3" /></label>
            <label>Process id <input type="number" name="p4" /></label>
            <label>Transactions from (dd/mm/yyyy) <input type="text" name="p5" /></label>
            <label>Transactions to (dd/mm/yyyy) <input type="text" name="p6" /></label>
        </fieldset>
        <button type="button" data-route="api/SurplusProcess/GetUnitAllocationTransactions" data-target="#tr">Transactions</button>
        <button type="button" data-route="api/SurplusProcess/SaveProcessMaster">Process</button>
        <button type="button" data-route="api/SurplusProcess/UpdateProcessMaster">Update</button>
        <button type="button" data-route="api/SurplusProcess/GetChildRecords" data-target="#tr">Process lines</button>
        <button type="button" data-route="api/SurplusProcess/GetHeaderSelectedInfo" data-target="#tr">Process header</button>
        <button type="button" data-clear>New</button>
        <table id="tr"></table>
    </div>
</asp:Content>
