<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ShiftSetup.aspx.cs" Inherits="FenleRex.WelneLix.AttendanceSetup.ShiftSetup" Title="Shift Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Shift Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("ATT_SHIFT_T") %>" />
        <input type="hidden" name="snofield" value="SHIFT_ID" />
        <input type="hidden" name="duplicate_name_field" value="SHIFT_NAME" />
        <input type="hidden" name="ExtraClause" data-template="where SHIFT_ID={SHIFT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="SHIFT_ID" data-column />
            <label>Shift name <input type="text" name="SHIFT_NAME" data-column /></label>
            <label>On duty hour <input type="number" name="ON_DUTY_HR" data-column /></label>
            <label>On duty minute <input type="number" name="ON_DUTY_MN" data-column /></label>
            <label>Off duty hour <input type="number" name="OFF_DUTY_HR" data-column /></label>
            <label>Off duty minute <input type="number" name="OFF_DUTY_MN" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ShiftSetup/GetShifts" data-method="post" data-columns="SHIFT_ID,SHIFT_NAME,ON_DUTY_HR,ON_DUTY_MN,OFF_DUTY_HR,OFF_DUTY_MN"></table>
    </div>
</asp:Content>
