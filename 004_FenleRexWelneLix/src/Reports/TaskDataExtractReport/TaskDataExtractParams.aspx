<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TaskDataExtractParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaskDataExtractReport.TaskDataExtractParams" Title="Task Data Extract Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Task Data Extract Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Department (0 = all) <input type="text" name="DepartmentCode" value="0" /></label>
            <label>Department name <input type="text" name="DepartmentName" /></label>
            <label>Policy reference key <input type="text" name="ddlPolicies" /></label>
            <label>Assigned to <input type="text" name="ASSIGNED_TO" /></label>
            <label>Assigned by <input type="text" name="ASSIGNED_BY" /></label>
            <label>Partner <input type="text" name="PARTNER" /></label>
            <label>Group <input type="text" name="GROUP" /></label>
            <label>Region <input type="text" name="REGION" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="ToDate" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/TaskDataExtractReport/TaskDataExtract.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
