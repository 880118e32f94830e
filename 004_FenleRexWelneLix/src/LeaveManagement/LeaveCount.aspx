<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LeaveCount.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.LeaveCount" Title="Leave Count" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Leave Count</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LM_LEAVECOUNT_T") %>" />
        <input type="hidden" name="snofield" value="LEAVECOUNT_ID" />
        <input type="hidden" name="ExtraClause" data-template="where LEAVECOUNT_ID={LEAVECOUNT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="LEAVECOUNT_ID" data-column />
            <label>Employee <select name="EMPLOYEE_ID" data-column data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Leave type <select name="LEAVE_TYPE" data-column data-source="api/LeaveCount/GetLeaveTypes" data-method="post" data-value="LEAVETYPE_ID" data-text="NAME"></select></label>
            <label>Year <input type="number" name="LEAVE_YEAR" data-column /></label>
            <label>Leaves <input type="number" name="LEAVE_COUNT" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <fieldset>
            <label>My balance for the year <input type="number" name="p1" /></label>
            <button type="button" data-route="api/LeaveCount/GetLeaveBalance" data-target="#balance">Show my balance</button>
            <button type="button" data-route="api/LeaveCount/GetRemainingCount" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{p1}","p2":"{LEAVE_TYPE}","p3":"<%: Session["LOGGEDEMPID"] %>"}'>Remaining of the chosen type</button>
        </fieldset>
        <table id="balance"></table>
        <table data-source="api/LeaveCount/GetGridData" data-method="post"></table>
    </div>
</asp:Content>
