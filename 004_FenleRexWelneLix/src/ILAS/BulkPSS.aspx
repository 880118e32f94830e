<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BulkPSS.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.BulkPSS" Title="Bulk POS" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bulk POS</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date <input type="text" name="p3" /></label>
            <label>To Date <input type="text" name="p4" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Bulk Pos Id <input type="number" step="any" name="BulkPosId" /></label>
            <label>Process Date <input type="text" name="ProcessDate" /></label>
            <label>Process Remarks <input type="text" name="ProcessRemarks" /></label>
            <label>Main Product Code <input type="number" step="any" name="MainProductCode" /></label>
            <label>Sub Product Code <input type="number" step="any" name="SubProductCode" /></label>
            <label>Application Id <input type="text" name="ApplicationId" /></label>
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Master Ref No <input type="text" name="MasterRefNo" /></label>
            <label>Bulk Pos Id / Process Id <input type="text" name="p1" /></label>
        </fieldset>
        <button type="button" data-route="api/BulkPos/SaveHeader">Save Header</button>
        <button type="button" data-route="api/BulkPos/GetBulkPOSDetail" data-target="#detail">Get Bulk POSDetail</button>
        <button type="button" data-route="api/BulkPos/GetHeaderRecord" data-target="#detail">Get Header Record</button>
        <button type="button" data-route="api/BulkPos/GenerateIllustration">Generate Illustration</button>
        <button type="button" data-route="api/BulkPos/UpdateRecord">Update Record</button>
        <button type="button" data-route="api/BulkPos/CheckFlag" data-target="#detail">Check Flag</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/BulkPos/GetBulkPOSInquiryLookup" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
