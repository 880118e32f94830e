<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentLv1SalaryValidationSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentLv1SalaryValidationSetup" Title="Level 1 Salary Validation" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Level 1 Salary Validation</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Process id <input type="number" name="p1" /></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="FromDate" /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="ToDate" /></label>
            <label>Partner id <input type="number" name="PartnerId" /></label>
            <label>Channel id <input type="number" name="ChannelId" /></label>
            <label>Model id <input type="number" name="ModelId" /></label>
            <label>Partner branch id <input type="number" name="PartnerBranchId" /></label>
            <label>Agent id <input type="text" name="AgentId" /></label>
            <label>Type <input type="text" name="PersistencyType" /></label>
            <label>Process id (for flags) <input type="number" name="PROCESS_ID" /></label>
            <label>Flag <select name="RecordType"><option value=""></option><option value="LOCK_FLAG">Lock</option><option value="POST_FLAG">Post</option></select></label>
            <label>Value <select name="DocType"><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/AgtLv1SalaryValidSetup/SaveProcessMaster">Process</button>
        <button type="button" data-route="api/AgtLv1SalaryValidSetup/UpdateProcessFlag">Set flag</button>
        <button type="button" data-route="api/AgtLv1SalaryValidSetup/GetProcessId" data-target="#hd">Last process id</button>
        <button type="button" data-route="api/AgtLv1SalaryValidSetup/PreloadMasterValues" data-target="#hd">Process header</button>
        <button type="button" data-clear>New</button>
        <table id="hd"></table>
        <table data-source="api/AgtLv1SalaryValidSetup/GetChildRecords" data-method="post"></table>
    </div>
</asp:Content>
