<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="rpt_AgencyReportParameter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.AgencyReports.AgencyReportParameter" Title="Agency Reports" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agency Reports</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Report <select name="ReportParam"><option value="DBR">Daily business</option><option value="BRR">Bank revenue</option><option value="SCR">Sales commission</option></select></label>
            <label>Partner <input type="text" name="Partner" /></label>
            <label>Partner name <input type="text" name="PartnerName" /></label>
            <label>Date from <input type="text" name="sumbDateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="sumbDateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Batch no <input type="text" name="BatchNo" /></label>
            <label><input type="checkbox" name="ExludeLocked" value="Y" /> Exclude locked</label>
        </fieldset>
        <button type="button" data-open="Reports/AgencyReports/rpt_AgencyReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
