<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CommissionSummaryParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.CommissionSummary.CommissionSummaryParam" Title="Commission Summary" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Summary</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Channel (0 for all) <input type="text" name="CHANNEL_ID" value="0" /></label>
            <label>Agent (0 for all) <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Document reference (All for all) <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Policy type <input type="text" name="Policy_Type" /></label>
            <label>Channel name <input type="text" name="SelectedChannel" /></label>
            <label>Agent name <input type="text" name="SelectedAgent" /></label>
        </fieldset>
        <button type="button" data-open="Reports/CommissionSummary/CommissionSummary.aspx">Show report</button>
    </div>
</asp:Content>
