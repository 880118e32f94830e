<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentCompensationSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentCompensationSetup" Title="Agent Compensation Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Compensation Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <label>Channel id <input type="number" name="p1" /></label>
            <label>Model id <input type="number" name="p2" /></label>
            <label>Channel id (save) <input type="number" name="CHANNEL_ID" /></label>
            <label>Model id (save) <input type="number" name="MODEL_ID" /></label>
            <label>Policy id <input type="number" name="POLICY_ID" /></label>
            <label>Policy description <input type="text" name="POLICY_DESCRIPTION" /></label>
            <label>Start date (dd/mm/yyyy) <input type="text" name="POLICY_START_DATE" /></label>
            <label>End date (dd/mm/yyyy) <input type="text" name="POLICY_END_DATE" /></label>
            <label>Active <select name="ACTIVE_TAG"><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/CompensationSetup/SaveRecord">Save</button>
        <button type="button" data-route="api/CompensationSetup/DeleteValidationPolicyRecord">Delete</button>
        <button type="button" data-route="api/CompensationSetup/GetAgentL1ContributionTargets" data-target="#t2">Contribution targets</button>
        <button type="button" data-route="api/CompensationSetup/GetAgentL1PersistencyTargets" data-target="#t2">Persistency targets</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CompensationSetup/GetAllValidationPolicies" data-method="post"></table>
        <table id="t2"></table>
        <p>KPI types</p>
        <table data-source="api/CompensationSetup/GetKPIType" data-method="post"></table>
    </div>
</asp:Content>
