<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LeaveRequest.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.LeaveRequest" Title="Leave Request" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Leave Request</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LEAVE_REQUEST_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildLeaveRequest") %>" />
        <input type="hidden" name="snofield" value="LEAV_REQ_ID" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="LeaveRequest" />
        <input type="hidden" name="ExtraClause" data-template="where LEAV_REQ_ID={LEAV_REQ_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="START_DATE,END_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="LEAV_REQ_ID" data-column />
            <input type="hidden" name="EMPLOYEE_ID" data-column value="<%: Session["LOGGEDEMPID"] %>" />
            <input type="hidden" name="ABS_STATUS" data-column value="O" />
            <label>Leave type <select name="ABS_TYPE" data-column data-source="api/LeaveCount/GetLeaveTypes" data-method="post" data-value="LEAVETYPE_ID" data-text="NAME"></select></label>
            <label>Start date (dd/mm/yyyy) <input type="text" name="START_DATE" data-column /></label>
            <label>End date (dd/mm/yyyy) <input type="text" name="END_DATE" data-column /></label>
            <label>Days <input type="number" name="DURATION" data-column /></label>
            <label>Reason <select name="ABS_REASON" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"ABSENCE REASON"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Comments <input type="text" name="ABS_COMMENTS" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/LeaveRequest/SubmitCustomData">Submit for approval</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/LeaveCount/GetLeaveBalanceForCard" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"<%: DateTime.Today.Year %>"}'></table>
        <table data-source="api/LeaveRequest/GetGridData" data-method="post" data-columns="LEAV_REQ_ID,EMPLOYEE_ID,ABS_TYPE,START_DATE,END_DATE,DURATION,APROVAL_STATUS"></table>
    </div>
    <div data-screen>
        <div data-message></div>
        <h4>Mark leave (admin)</h4>
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <label>Employee <select name="EMPLOYEE_ID" data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <label>Leave type <select name="ABS_TYPE" data-source="api/LeaveCount/GetLeaveTypes" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="LEAVETYPE_ID" data-text="NAME"></select></label>
        <label>Start date (dd-mm-yyyy) <input type="text" name="START_DATE" /></label>
        <label>End date (dd-mm-yyyy) <input type="text" name="END_DATE" /></label>
        <label>Days <input type="number" name="DURATION" /></label>
        <button type="button" data-route="api/LeaveRequest/MarkLeave">Mark leave</button>
    </div>
</asp:Content>
