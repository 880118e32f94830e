<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PartnerSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.PartnerSetup" Title="Partner Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Partner Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_PARTNER_T") %>" />
            <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildPartnerSetup") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_PARTNER_T")) %>" />
            <input type="hidden" name="snofield" value="PARTNER_ID" />
            <input type="hidden" name="duplicate_name_field" value="PARTNER_NAME" />
            <input type="hidden" name="ExtraClause" data-template="where PARTNER_ID={PARTNER_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="PARTNER_ID" data-column />
            <label>Partner name <input type="text" name="PARTNER_NAME" data-column /></label>
            <label>Is partner <select name="IS_PARTNER" data-column><option value=""></option><option value="1">Yes</option><option value="0">No (own organisation)</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
</asp:Content>
