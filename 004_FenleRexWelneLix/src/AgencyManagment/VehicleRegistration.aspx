<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="VehicleRegistration.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.VehicleRegistration" Title="Vehicle Registration" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Vehicle Registration</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_VEHICLE_MAKE_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_VEHICLE_MAKE_T")) %>" />
            <input type="hidden" name="snofield" value="MAKE_ID" />
            <input type="hidden" name="duplicate_name_field" value="MAKE_NAME" />
            <input type="hidden" name="ExtraClause" data-template="where MAKE_ID={MAKE_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="MAKE_ID" data-column />
            <label>Vehicle make <input type="text" name="MAKE_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
        <p>Models of the make</p>
        <table data-source="api/CommonParams/GetCarModel?OrgId={o}&amp;MakeId={MAKE_ID}"></table>
    </div>
</asp:Content>
