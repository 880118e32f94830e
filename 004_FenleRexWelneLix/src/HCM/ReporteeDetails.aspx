<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ReporteeDetails.aspx.cs" Inherits="FenleRex.WelneLix.HCM.ReporteeDetails" Title="Reportee Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Reportee Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <fieldset>
            <label>Supervisor <select name="p1" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        </fieldset>
        <table data-source="api/EmployeeSetup/GetReportesData?e={p1}" data-method="post"></table>
    </div>
</asp:Content>
