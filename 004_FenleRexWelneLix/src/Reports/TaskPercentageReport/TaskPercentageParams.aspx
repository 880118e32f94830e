<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TaskPercentageParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaskPercentageReport.TaskPercentageParams" Title="Task Percentage Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Task Percentage Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Department (0 = all) <input type="text" name="DepartmentName" value="0" /></label>
            <label>Policy reference key (0 = all) <input type="text" name="ddlPolicies" value="0" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="ToDate" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/TaskPercentageReport/TaskPercentage.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
