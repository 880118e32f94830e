<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AttendanceRules.aspx.cs" Inherits="FenleRex.WelneLix.AttendanceSetup.AttendanceRules" Title="Attendance Rules" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Attendance Rules</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("ATT_RULES_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildAttendanceRules") %>" />
        <input type="hidden" name="snofield" value="RULE_ID" />
        <input type="hidden" name="ExtraClause" data-template="where RULE_ID={RULE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="RULE_ID" data-column />
            <label>Week starts on <select name="WEEK_START_DAY" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"Week"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Weekend days <select multiple name="MappingValues1" data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"Week"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Active <select name="IS_ACTIVE" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
            <input type="hidden" name="WEEKEND_SET" data-column />
            <input type="hidden" name="WEEKEND_SET_VALUES" data-column />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AttendanceRule/GridData" data-method="post" data-columns="RULE_ID,WEEKEND_DESC,WEEKEND_SET_VALUES,IS_ACTIVE"></table>
    </div>
</asp:Content>
