<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LeaveType.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.LeaveType" Title="Leave Type" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Leave Type</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LM_LEAVETYPE_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildLeaveType") %>" />
        <input type="hidden" name="snofield" value="LEAVETYPE_ID" />
        <input type="hidden" name="duplicate_name_field" value="NAME" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="LeaveTypeSetup" />
        <input type="hidden" name="ExtraClause" data-template="where LEAVETYPE_ID={LEAVETYPE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="LEAVETYPE_ID" data-column />
            <label>Name <input type="text" name="NAME" data-column /></label>
            <label>Type <select name="TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post"
                data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"Leave Types"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Applicability <select name="APPLICABILITY" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post"
                data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"APPLICABILITY TYPE"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Frequency <select name="FREQUENCY" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post"
                data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"FREQUENCY TYPE"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Minimum leaves <input type="number" name="MIN_LEAVES" data-column /></label>
            <label>Maximum leaves <input type="number" name="MAX_LEAVES" data-column /></label>
            <label>Exception <select name="EXCEPTION_CODE" data-column data-source="api/LeaveCount/GetExceptionTypes?o=<%: Session["ORG_ID"] %>" data-value="EXCP_ID" data-text="EXCEPTION_NAME"></select></label>
            <label>Not consecutive with <select multiple name="MappingValues1" data-source="api/LeaveCount/GetLeaveTypes" data-method="post" data-value="LEAVETYPE_ID" data-text="NAME"></select></label>
            <input type="hidden" name="CONSECUTIVE" data-column />
            <input type="hidden" name="CONSECUTIVE_VALUES" data-column />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/LeaveType/GetGridData" data-method="post" data-columns="LEAVETYPE_ID,NAME,LEAVE_TYPE_DESC,APPLICABILITY_DESC,FREQUENCY_DESC,MIN_LEAVES,MAX_LEAVES,CONSECUTIVE_VALUES"></table>
    </div>
</asp:Content>
