<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ProductReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ProductReport.ProductReportParam" Title="Product Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Product Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Main product <input type="text" name="MainProductCode" /></label>
            <label>Sub product (0 for all) <input type="text" name="SubProductCode" value="0" /></label>
        </fieldset>
        <button type="button" data-route="api/Reports/GetProductSetupExtract" data-target="#report">Show report</button>
        <table id="report" class="table table-bordered"></table>
    </div>
</asp:Content>
