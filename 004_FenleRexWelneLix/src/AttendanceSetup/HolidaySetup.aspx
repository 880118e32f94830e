<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="HolidaySetup.aspx.cs" Inherits="FenleRex.WelneLix.AttendanceSetup.HolidaySetup" Title="Holiday Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Holiday Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("HOLIDAY_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildHolidaySetup") %>" />
        <input type="hidden" name="duplicate_name_field" value="HOLIDAY_NAME" />
        <input type="hidden" name="ExtraClause" data-template="where HOLIDAY_NAME={HOLIDAY_NAME} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="HOLD_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Holiday <input type="text" name="HOLIDAY_NAME" data-column /></label>
            <label>Date (dd/mm/yyyy) <input type="text" name="HOLD_DATE" data-column placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Delete this holiday?">Delete</button>
        <table data-source="api/HolidaySetup/GridData" data-method="post" data-columns="HolidayName,HOLD_DATE"></table>
    </div>
</asp:Content>
