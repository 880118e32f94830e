<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ManagerPerformanceReportParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PerformancePlanReports.ManagerPerformanceReportParams" Title="Manager Performance Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Manager Performance Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Manager (employee id) <input type="text" name="EmployeeId" value="<%: Session["LOGGEDEMPID"] %>" /></label>
            <label>Plan <select name="PlanId" data-source="api/MyPerformancePlan/GetPlanTemplates?o={OrgId}" data-value="CODE" data-text="DESCRIPTION"></select></label>
        </fieldset>
        <button type="button" data-route="api/MyPerformancePlan/GetManagerPerformanceReport" data-body='{"o":"{OrgId}","a":"{AppId}","p1":"{EmployeeId}","p2":"{PlanId}"}' data-target="#report">Show report</button>
        <table id="report" class="table table-bordered"></table>
    </div>
</asp:Content>
