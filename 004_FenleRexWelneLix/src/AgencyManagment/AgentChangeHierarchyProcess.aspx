<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentChangeHierarchyProcess.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentChangeHierarchyProcess" Title="Agent Change Hierarchy Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Change Hierarchy Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_HIERARCHY_CHANGE_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_HIERARCHY_CHANGE_T")) %>" />
            <input type="hidden" name="snofield" value="CHANGE_ID" />
            <input type="hidden" name="ExtraClause" data-template="where CHANGE_ID={CHANGE_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Change id (given on save) <input type="number" name="CHANGE_ID" data-column /></label>
            <label>Agent id <input type="number" name="AGENT_ID" data-column /></label>
            <label>Change date <input type="date" name="CHANGE_DATE" data-column /></label>
            <label>Reason code <input type="number" name="CHANGE_REASON" data-column /></label>
            <input type="hidden" name="LOCK_FLAG" data-column value="N" />
            <input type="hidden" name="POST_FLAG" data-column value="N" />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save header</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update header</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
    <div data-screen>
        <h4>Channel and model lines: new supervisor</h4>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="p1" data-template="{ChangeId}" />
            <label>Change id <input type="number" name="ChangeId" /></label>
            <label>Agent id <input type="text" name="AgentId" /></label>
            <label>Partner id <input type="number" name="PartnerId" /></label>
            <label>Channel id <input type="number" name="ChannelId" /></label>
            <label>Model id <input type="number" name="ModelId" /></label>
            <label>Previous supervisor <input type="number" name="PreviousSupervisorId" /></label>
            <label>New supervisor <input type="number" name="NewSupervisorId" /></label>
            <label>Flag <select name="RecordType"><option value=""></option><option value="LOCK_FLAG">Lock</option><option value="POST_FLAG">Post</option></select></label>
            <label>Value <select name="DocType"><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/AgentChangeHierarchy/SaveChildRecords">Add line</button>
        <button type="button" data-route="api/AgentChangeHierarchy/DeleteDetailModel">Delete line</button>
        <button type="button" data-route="api/AgentChangeHierarchy/UpdateHierarchyFlag">Set flag (post changes the supervisor)</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AgentChangeHierarchy/GetDetail" data-method="post"></table>
    </div>
</asp:Content>
