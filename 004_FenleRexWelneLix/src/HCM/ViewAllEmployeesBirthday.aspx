<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ViewAllEmployeesBirthday.aspx.cs" Inherits="FenleRex.WelneLix.HCM.ViewAllEmployeesBirthday" Title="Employee Birthdays" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Employee Birthdays</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <fieldset>
            <label>Employee <select name="p1" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        </fieldset>
        <button type="button" data-route="api/EmployeeSetup/CheckBirthDay">Birthday today?</button>
        <table data-source="api/EmployeeSetup/GetData" data-method="post" data-columns="EMPLOYEENUMBER,EMPLOYEENAME,BIRTHDATE_DISP,OFFICIALEMAIL"></table>
    </div>
</asp:Content>
