<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ChannelSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.ChannelSetup" Title="Channel Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Channel Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_DISTRIBUTION_CHANNEL_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_DISTRIBUTION_CHANNEL_T")) %>" />
            <input type="hidden" name="snofield" value="CHANNEL_ID" />
            <input type="hidden" name="duplicate_name_field" value="CHANNEL_NAME" />
            <input type="hidden" name="ExtraClause" data-template="where CHANNEL_ID={CHANNEL_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="CHANNEL_ID" data-column />
            <label>Channel name <input type="text" name="CHANNEL_NAME" data-column /></label>
            <label>Description <input type="text" name="CHANNEL_DESC" data-column /></label>
            <label>Short code <input type="number" name="CHANNEL_SHORT_CODE" data-column /></label>
            <label>Active <select name="ACTIVE" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
</asp:Content>
