<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AssignBulkElements.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.AssignBulkElements" Title="Assign Bulk Elements" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Assign Bulk Elements</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" data-template="{PayRollCalanderID}" />
        <fieldset>
            <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period <select name="PayPeriodsDatesID" data-source="api/Payroll/GetPaytimePeriod?c={PayRollCalanderID}" data-method="post" data-value="PAYPERIODSDATESID" data-text="PERIODNAME"></select></label>
            <label>Element <select name="ElementID" data-source="api/CommonParamsHRMS/GetElements" data-method="post" data-value="ELEMENTID" data-text="ELEMENTNAME"></select></label>
            <label>Workbook of element values <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/AssignBulkElements/ExportToExcel?OrgId={OrgId}&ElementID={ElementID}&PayRollCalanderID={PayRollCalanderID}&PayPeriodsDatesID={PayPeriodsDatesID}" data-method="get">Download sheet</button>
        <button type="button" data-route="api/AssignBulkElements/UploadExcel?OrgId={OrgId}">Upload sheet</button>
        <table data-source="api/ElementEntries/{OrgId}/<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>/{ElementID}/{PayRollCalanderID}/{PayPeriodsDatesID}/GetData"></table>
    </div>
</asp:Content>
