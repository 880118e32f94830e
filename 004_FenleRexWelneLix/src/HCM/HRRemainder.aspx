<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="HRRemainder.aspx.cs" Inherits="FenleRex.WelneLix.HCM.HRRemainder" Title="HR Reminders" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">HR Reminders</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <h4>Employees (birth, probation, confirmation dates)</h4>
        <table data-source="api/EmployeeSetup/GetData" data-method="post" data-columns="EMPLOYEENUMBER,EMPLOYEENAME,BIRTHDATE_DISP,DATEOFJOINING_DISP,PROBATIONENDDATE_DISP,CONFIRMATIONDATE_DISP,CNICEXPIRY_DISP,EMPSTATUS"></table>
        <h4>Ended employments</h4>
        <table data-source="api/EmployeeSetup/GetEndEmployment" data-method="post" data-columns="EMPLOYEENAME,NOTIFYDATE_DISP,LASTDATE_DISP"></table>
    </div>
</asp:Content>
