<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ExceptionSetup.aspx.cs" Inherits="FenleRex.WelneLix.AttendanceSetup.ExceptionSetup" Title="Exception Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Exception Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("EXCEPTION_T") %>" />
        <input type="hidden" name="snofield" value="EXCP_ID" />
        <input type="hidden" name="duplicate_name_field" value="EXCEPTION_NAME" />
        <input type="hidden" name="ExtraClause" data-template="where EXCP_ID={EXCP_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="EXCP_ID" data-column />
            <label>Exception <input type="text" name="EXCEPTION_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/HRView/Exceptions" data-method="post" data-columns="EXCP_ID,EXCEPTION_NAME"></table>
    </div>
</asp:Content>
