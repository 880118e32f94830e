<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="HRMSDashboard.aspx.cs" Inherits="FenleRex.WelneLix.HCM.HRMSDashboard" Title="HRMS Dashboard" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">HRMS Dashboard</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="EmployeeID" value="<%: Session["LOGGEDEMPID"] %>" />
        <h4>Announcements</h4>
        <table data-source="api/AnnouncementAndMapping/GetDataForAnnouncementTile?o={o}&appId={a}&EmployeeID={EmployeeID}" data-columns="ANNOUNCEMENT_NAME,DESCRIPTION,DATE_FROM,DATE_TO"></table>
        <h4>Events</h4>
        <table data-source="api/AnnouncementAndMapping/GetDataForEventTile?o={o}&EmployeeID={EmployeeID}"></table>
        <h4>Policies</h4>
        <table data-source="api/HCMMobileApp/Policies?o={o}&EmployeeID={EmployeeID}"></table>
        <h4>Supervisor</h4>
        <table data-source="api/HCMMobileApp/Supervisor?o={o}&EmployeeID={EmployeeID}"></table>
        <h4>Reportees</h4>
        <table data-source="api/HCMMobileApp/Reportee?o={o}&EmployeeID={EmployeeID}"></table>
        <h4>My pay periods</h4>
        <table data-source="api/SalarySlip/GetPayPeriodDates?OrgId={o}" data-columns="PAYPERIODSDATESID,PERIODNAME,STARTDATE,ENDDATE,STATUS"></table>
        <h4>My payroll</h4>
        <table data-source="api/SalarySlip/GetPayRollParams"></table>
    </div>
</asp:Content>
