<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TaskCountParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaskCountReport.TaskCountParams" Title="Task Count Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Task Count Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Department (0 = all) <input type="text" name="DepartmentName" value="0" /></label>
            <label>Membership no <input type="text" name="ddlPolicies" /></label>
            <label>Out of TAT <select name="ddlTot"><option value="-1">All</option><option>Yes</option><option>No</option></select></label>
            <label>Channel <input type="text" name="CHANNEL_ID_md_f_" /></label>
            <label>Task status <select name="TASK_STATUS"><option>All</option><option>Open</option><option>Initiated</option><option>On Hold</option><option>Closed</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="ToDate" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/TaskCountReport/Task_Count.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
