<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentSetup" Title="Agent Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_T")) %>" />
            <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildAgentSetup") %>" />
            <input type="hidden" name="mandatory_check" value="yes" />
            <input type="hidden" name="container_id" value="AgentSetup" />
            <input type="hidden" name="ExtraClause" data-template="where AGENT_ID={AGENT_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="AGENT_ID" data-column value="" />
            <input type="hidden" name="AGENT_CODE" data-column value="" />
            <label>Agent name <input type="text" name="AGENT_NAME" data-column /></label>
            <label>First name <input type="text" name="FIRST_NAME" data-column /></label>
            <label>Last name <input type="text" name="LAST_NAME" data-column /></label>
            <label>Father/husband name <input type="text" name="FATHER_HUSBAND_NAME" data-column /></label>
            <label>CNIC <input type="text" name="CNIC" data-column /></label>
            <label>Gender <select name="GENDER" data-column><option value=""></option><option value="M">Male</option><option value="F">Female</option></select></label>
            <label>Date of birth <input type="date" name="DOB" data-column /></label>
            <label>Date of joining <input type="text" name="DOJ" data-column /></label>
            <label>E-mail <input type="text" name="EMAIL_ID" data-column /></label>
            <label>Agent type <input type="text" name="AGENT_TYPE" data-column /></label>
            <label>Status <select name="AGENT_STATUS" data-column><option value=""></option><option value="A">Active</option><option value="T">Terminated</option></select></label>
            <label>Active <select name="ACTIVE" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>User name <input type="text" name="USERNAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post" data-columns="AGENT_ID,AGENT_CODE,AGENT_NAME,CNIC,AGENT_STATUS"></table>
    </div>
    <div data-screen>
        <h4>Designation and supervisor</h4>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_DESIGNATION_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_DESIGNATION_T")) %>" />
            <input type="hidden" name="ExtraClause" data-template="where AGENT_ID={AGENT_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Agent id <input type="number" name="AGENT_ID" data-column /></label>
            <label>Partner id <input type="number" name="PARTNER_ID" data-column /></label>
            <label>Channel id <input type="number" name="CHANNEL_ID" data-column /></label>
            <label>Model id <input type="number" name="MODEL_ID" data-column /></label>
            <label>Designation id <input type="number" name="DESIGNATION_ID" data-column /></label>
            <label>Supervisor (agent id) <input type="number" name="SUPERVISOR_ID" data-column /></label>
            <label>Supervisor level <input type="number" name="SUPERVISOR_LEVEL_ID" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
    <div data-screen>
        <h4>Hierarchy changes of an agent</h4>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Agent id <input type="number" name="p1" /></label>
            <label>Channel id <input type="number" name="p2" /></label>
            <label>Model id <input type="number" name="p3" /></label>
        </fieldset>
        <button type="button" data-route="api/AgentSetup/GetAgentHierarchy" data-target="#hier">Show</button>
        <table id="hier"></table>
    </div>
</asp:Content>
