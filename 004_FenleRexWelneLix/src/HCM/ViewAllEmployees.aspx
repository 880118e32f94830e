<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ViewAllEmployees.aspx.cs" Inherits="FenleRex.WelneLix.HCM.ViewAllEmployees" Title="All Employees" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">All Employees</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <table data-source="api/EmployeeSetup/GetData" data-method="post" data-columns="EMPLOYEENUMBER,EMPLOYEENAME,OFFICIALEMAIL,GENDER_DESC,EMPSTATUS,ORGANIZATIONNAME,POSITIONNAME,LOCATIONNAME,GRADENAME,PAYROLLNAME,SUPERVISORNAME"></table>
    </div>
</asp:Content>
