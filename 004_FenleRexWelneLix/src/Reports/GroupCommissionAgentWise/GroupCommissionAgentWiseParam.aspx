<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="GroupCommissionAgentWiseParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.GroupCommissionAgentWise.GroupCommissionAgentWiseParam" Title="Group Commission Agent Wise" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Group Commission Agent Wise</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="AppId" value="<%: Session["APP_ID"] %>" />
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Policy type <select name="PolicyType"><option>All</option><option>New Business</option></select></label>
            <label>Region id <input type="text" name="RegionID" value="All" /></label>
            <label>Region name <input type="text" name="SelectedRegion" value="All" /></label>
            <label>Channel id <input type="text" name="CHANNEL_ID" value="All" /></label>
            <label>Channel name <input type="text" name="SelectedChannel" value="All" /></label>
            <label>Agent id <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Agent name <input type="text" name="SelectedAgent" value="All" /></label>
            <label>Participant code <input type="text" name="Participant" value="All" /></label>
            <label>Participant name <input type="text" name="SelectedParticipate" value="All" /></label>
            <label>Policy no <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
        </fieldset>
        <button type="button" data-open="Reports/GroupCommissionAgentWise/GroupCommissionAgentWise.aspx">Show report</button>
    </div>
</asp:Content>
