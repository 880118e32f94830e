<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="HRPerformanceManagementReportParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PerformancePlanReports.HRPerformanceManagementReportParams" Title="HR Performance Management Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">HR Performance Management Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Plan <select name="PlanId" data-source="api/MyPerformancePlan/GetPlanTemplates?o={OrgId}" data-value="CODE" data-text="DESCRIPTION"></select></label>
        </fieldset>
        <button type="button" data-route="api/MyPerformancePlan/GetHRPerformanceReport" data-body='{"o":"{OrgId}","a":"{AppId}","p1":"{PlanId}"}' data-target="#report">Show report</button>
        <table id="report" class="table table-bordered"></table>
    </div>
</asp:Content>
