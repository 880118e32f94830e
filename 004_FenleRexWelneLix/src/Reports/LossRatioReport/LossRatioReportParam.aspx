<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LossRatioReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.LossRatioReport.LossRatioReportParam" Title="Loss Ratio Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Loss Ratio Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <input type="hidden" name="BranchID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Due date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Due date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Policy type <select name="PolicyType"><option>All</option><option>New Business</option></select></label>
            <label>Issue count (All for every one) <input type="text" name="IC" value="All" /></label>
            <label>Policy no (All for every one) <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
            <label>Channel (All for every one) <input type="text" name="CHANNEL_ID" value="All" /></label>
            <label>Channel name <input type="text" name="SelectedChannel" /></label>
            <label>Agent (0 for all) <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Agent name <input type="text" name="SelectedAgent" /></label>
            <label>Participant (All for every one) <input type="text" name="Participant" value="All" /></label>
            <label>Participant name <input type="text" name="SelectedParticipate" /></label>
            <label>Region (All for every one) <input type="text" name="RegionID" value="All" /></label>
            <label>Region name <input type="text" name="SelectedRegion" /></label>
            <label>Bill type <input type="text" name="BillType" /></label>
        </fieldset>
        <button type="button" data-open="Reports/LossRatioReport/LossRatioReport.aspx">Show report</button>
    </div>
</asp:Content>
