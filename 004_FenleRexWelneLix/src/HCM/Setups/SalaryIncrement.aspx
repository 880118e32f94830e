<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SalaryIncrement.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.SalaryIncrement" Title="Salary Increment" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Salary Increment</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="AppId" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Increment workbook <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/SalaryIncrement/ExportToExcel?OrgId={OrgId}&AppId={AppId}&PayRollCalanderID={PayRollCalanderID}" data-method="get">Download increment sheet</button>
        <button type="button" data-route="api/SalaryIncrement/UploadExcel?OrgId={OrgId}&AppId={AppId}">Upload increments</button>
        <table data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-columns="EMPLOYEEID,EMPLOYEENUMBER,EMPLOYEENAME"></table>
    </div>
</asp:Content>
