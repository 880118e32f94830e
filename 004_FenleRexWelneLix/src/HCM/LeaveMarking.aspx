<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LeaveMarking.aspx.cs" Inherits="FenleRex.WelneLix.HCM.LeaveMarking" Title="Leave Marking" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Leave Marking</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <fieldset>
            <label>Employee <select name="EMPLOYEE_ID" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Leave type <input type="text" name="ABS_TYPE" /></label>
            <label>Reason <input type="text" name="ABS_REASON" /></label>
            <label>Start date (dd/mm/yyyy) <input type="text" name="START_DATE" /></label>
            <label>End date (dd/mm/yyyy) <input type="text" name="END_DATE" /></label>
            <label>Duration (days) <input type="number" name="DURATION" /></label>
        </fieldset>
        <button type="button" data-route="api/LeaveRequest/MarkLeave">Mark leave</button>
        <table data-source="api/LeaveRequest/GetGridData" data-method="post"></table>
    </div>
</asp:Content>
