<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CustomerMasterParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.CustomerMasterGL.CustomerMasterParam" Title="Customer Master" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Customer Master</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Region (All for all) <input type="text" name="RegionID" value="All" /></label>
            <label>Channel (All for all) <input type="text" name="CHANNEL_ID" value="All" /></label>
            <label>Agent (0 for all) <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Participant (All for all) <input type="text" name="Participant" value="All" /></label>
            <label>Policy (All for all) <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
            <label>Policy type <select name="PolicyType"><option value="All">All</option><option value="New Business">New Business</option><option value="Renewal">Renewal</option></select></label>
            <label>Expiry date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Expiry date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Region name <input type="text" name="SelectedRegion" /></label>
            <label>Channel name <input type="text" name="SelectedChannel" /></label>
            <label>Agent name <input type="text" name="SelectedAgent" /></label>
            <label>Participant name <input type="text" name="SelectedParticipate" /></label>
        </fieldset>
        <button type="button" data-open="Reports/CustomerMasterGL/CustomerMaster.aspx">Show report</button>
    </div>
</asp:Content>
