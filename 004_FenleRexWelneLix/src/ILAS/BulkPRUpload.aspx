<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BulkPRUpload.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.BulkPRUpload" Title="Bulk PR Upload" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bulk PR Upload</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Bulk PRId / Date From <input type="text" name="p1" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Bulk PRId <input type="number" step="any" name="BulkPRId" /></label>
            <label>Process Date <input type="text" name="ProcessDate" /></label>
            <label>Process Remarks <input type="text" name="ProcessRemarks" /></label>
            <label>Application Id <input type="text" name="ApplicationId" /></label>
            <label>Date To <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/BulkPR/SaveHeader">Save Header</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetBulkPRLog" data-target="#detail">Get Bulk PRLog</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/BulkPR/GetHeaderRecord" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
