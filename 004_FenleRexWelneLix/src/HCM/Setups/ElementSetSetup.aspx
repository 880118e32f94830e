<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ElementSetSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.ElementSetSetup" Title="Element Set Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Element Set Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("ElementSetHeader") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildElementSetSetup") %>" />
        <input type="hidden" name="snofield" value="ElementSetID" />
        <input type="hidden" name="duplicate_name_field" value="ElementSetName" />
        <input type="hidden" name="ExtraClause" data-template="where ElementSetID={ElementSetID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="ElementSetID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Element set name <input type="text" name="ElementSetName" data-column /></label>
            <label>Active <select name="Active" data-column><option value="1">Yes</option><option value="0">No</option></select></label>
            <label>Element ids of the set (comma separated, from the list below) <input type="text" name="custom_field1" /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsHRMS/GetElementSets" data-method="post" data-columns="ELEMENTSETID,ELEMENTSETNAME,ACTIVE"></table>
        <h3>Elements</h3>
        <table data-source="api/EmployeeElements/GetSetSetupElement" data-method="post" data-columns="ID,NAME"></table>
    </div>
</asp:Content>
