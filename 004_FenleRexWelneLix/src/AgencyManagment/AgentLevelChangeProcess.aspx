<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentLevelChangeProcess.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentLevelChangeProcess" Title="Agent Level Change Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Level Change Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_LEVEL_CHANGE_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_LEVEL_CHANGE_T")) %>" />
            <input type="hidden" name="snofield" value="LEVEL_CHANGE_ID" />
            <input type="hidden" name="ExtraClause" data-template="where LEVEL_CHANGE_ID={LEVEL_CHANGE_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Level change id (given on save) <input type="number" name="LEVEL_CHANGE_ID" data-column /></label>
            <label>Agent id <input type="number" name="AGENT_ID" data-column /></label>
            <label>Change date <input type="date" name="LEVEL_CHANGE_DATE" data-column /></label>
            <label>Reason <input type="text" name="LEVEL_CHANGE_REASON" data-column /></label>
            <label>Type <select name="LEVEL_CHANGE_TYPE" data-column><option value=""></option><option value="P">Promotion</option><option value="D">Demotion</option></select></label>
            <input type="hidden" name="LOCK_FLAG" data-column value="N" />
            <input type="hidden" name="POST_FLAG" data-column value="N" />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save header</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update header</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
    <div data-screen>
        <h4>Channel and model lines: new level</h4>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="p1" data-template="{LevelChangeId}" />
            <label>Level change id <input type="number" name="LevelChangeId" /></label>
            <label>Agent id <input type="text" name="AgentId" /></label>
            <label>Partner id <input type="number" name="PartnerId" /></label>
            <label>Channel id <input type="number" name="ChannelId" /></label>
            <label>Model id <input type="number" name="ModelId" /></label>
            <label>Previous designation <input type="number" name="PreviousLevelId" /></label>
            <label>New designation <input type="number" name="NewLevelId" /></label>
            <label>New supervisor <input type="number" name="NewSupervisorId" /></label>
            <label>Type <select name="LevelType"><option value=""></option><option value="P">Promotion</option><option value="D">Demotion</option></select></label>
            <label>Flag <select name="RecordType"><option value=""></option><option value="LOCK_FLAG">Lock</option><option value="POST_FLAG">Post</option></select></label>
            <label>Value <select name="DocType"><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/AgentLevelChangeProcess/SaveChildRecords">Add line</button>
        <button type="button" data-route="api/AgentLevelChangeProcess/DeleteDetailModel">Delete line</button>
        <button type="button" data-route="api/AgentLevelChangeProcess/UpdateLevelFlag">Set flag (post changes the level)</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AgentLevelChangeProcess/GetDetail" data-method="post"></table>
    </div>
</asp:Content>
