<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SupervisorDetails.aspx.cs" Inherits="FenleRex.WelneLix.HCM.SupervisorDetails" Title="Supervisor Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Supervisor Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <fieldset>
            <label>Employee <select name="p1" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        </fieldset>
        <h4>Supervisor</h4>
        <table data-source="api/EmployeeSetup/GetSuperviosrData?e={p1}" data-method="post"></table>
        <h4>Assignment history</h4>
        <table data-source="api/EmployeeSetup/GetSuperviosrDetails?e={p1}" data-method="post"></table>
    </div>
</asp:Content>
