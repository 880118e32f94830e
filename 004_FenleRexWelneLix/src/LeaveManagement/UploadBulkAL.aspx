<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UploadBulkAL.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.UploadBulkAL" Title="Upload Bulk Accumulated Leave" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Upload Bulk Accumulated Leave</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Workbook <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/UploadBulkAL/UploadExcel?OrgId=<%: Session["ORG_ID"] %>">Upload</button>
        <table data-source="api/UploadBulkAL/GetEmployeesAccumulatedLeaves" data-method="post"></table>
    </div>
</asp:Content>
