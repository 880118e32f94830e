<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentAuthoritySetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentAuthoritySetup" Title="Agent Authority Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Authority Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AGENT_AUTHORITY_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AGENT_AUTHORITY_T")) %>" />
            <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.Travel.AgentAuthorityService") %>" />
            <input type="hidden" name="ExtraClause" data-template="where USER_ID={USER_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>User id <input type="text" name="USER_ID" data-column /></label>
            <label>Parent agent <input type="text" name="PARENT_AGENT" data-column /></label>
            <label>Agent commission <input type="text" name="AGENT_COMISSION" data-column /></label>
            <label>Max amount <input type="number" name="MAX_AMOUNT" data-column /></label>
            <label>Number of days <input type="number" name="NUMBER_OF_DAYS" data-column /></label>
            <label>Unlimited credit <select name="UNLIMITED_CREDIT" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
</asp:Content>
