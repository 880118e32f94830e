<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="HrView1.aspx.cs" Inherits="FenleRex.WelneLix.AttendanceSetup.HRView1" Title="HR View" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">HR View</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Employee <select name="EMP_ID" data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Date (dd/mm/yyyy) <input type="text" name="WEEK_DATE" /></label>
            <label>Exception <select name="EXCEPTION_CODE" data-source="api/HRView/Exceptions" data-method="post" data-value="EXCP_ID" data-text="EXCEPTION_NAME"></select></label>
            <label>Remarks <input type="text" name="REMARKS" /></label>
            <label>Month <input type="number" name="TaskMonth" /></label>
            <label>Year <input type="number" name="TaskYear" /></label>
        </fieldset>
        <button type="button" data-route="api/HRView/UpdateException">Update exception</button>
        <button type="button" data-route="api/HRView/GetEmployeeAttendanceForHRView" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{WEEK_DATE}","p2":"{TaskMonth}","p3":"{TaskYear}","p4":"{EMP_ID}"}' data-target="#attendance">Show attendance</button>
        <table id="attendance"></table>
        <table data-source="api/HRView/GridData" data-method="post" data-columns="EMPLOYEE_FULLNAME,WEEK_DATE,ShiftName,ExceptionNameDesc,REMARKS"></table>
    </div>
</asp:Content>
