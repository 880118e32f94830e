<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PolicyActivationReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PolicyActivationReport.PolicyActivationReportParam" Title="Policy Activation Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Activation Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Channel <input type="text" name="CHANNEL_ID" value="0" /></label>
            <label>Agent <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Policy (document reference) <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Channel name <input type="text" name="CHANNEL_NAME" /></label>
            <label>Agent name <input type="text" name="AGENT_NAME" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PolicyActivationReport/PolicyActivationReport.aspx">Show report</button>
    </div>
</asp:Content>
