<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BillingStatementParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BillingStatement.BillingStatementParam" Title="Billing Statement" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Billing Statement</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Master reference <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" /></label>
            <label>Branch <input type="text" name="Branch" value="All" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Bill type <input type="text" name="BillType" /></label>
        </fieldset>
        <button type="button" data-open="Reports/BillingStatement/BillingStatement.aspx" data-method="post">Billing statement</button>
        <button type="button" data-open="Reports/BillingStatement/BillingStatementMain.aspx" data-method="post">Billing statement (main)</button>
    </div>
</asp:Content>
