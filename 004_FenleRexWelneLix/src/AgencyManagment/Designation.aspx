<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Designation.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.Designation" Title="Designation" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Designation</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_DESIGNATION_T") %>" />
            <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildDesignationSetup") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_DESIGNATION_T")) %>" />
            <input type="hidden" name="snofield" value="DESIGNATION_ID" />
            <input type="hidden" name="duplicate_name_field" value="DESIGNATION_NAME" />
            <input type="hidden" name="ExtraClause" data-template="where DESIGNATION_ID={DESIGNATION_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="DESIGNATION_ID" data-column />
            <label>Designation <input type="text" name="DESIGNATION_NAME" data-column /></label>
            <label>Level <input type="number" name="DESIGNATION_LEVEL" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
</asp:Content>
