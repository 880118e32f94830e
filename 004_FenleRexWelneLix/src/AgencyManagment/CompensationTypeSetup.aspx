<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CompensationTypeSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.CompensationTypeSetup" Title="Compensation Type Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Compensation Type Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_COMPENSATION_TYPE_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_COMPENSATION_TYPE_T")) %>" />
            <input type="hidden" name="snofield" value="COMPENSATION_TYPE_ID" />
            <input type="hidden" name="duplicate_name_field" value="COMPENSATION_TYPE_NAME" />
            <input type="hidden" name="ExtraClause" data-template="where COMPENSATION_TYPE_ID={COMPENSATION_TYPE_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="COMPENSATION_TYPE_ID" data-column />
            <label>Compensation type <input type="text" name="COMPENSATION_TYPE_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
</asp:Content>
