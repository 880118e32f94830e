<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClosePeriod.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.ClosePeriod" Title="Payroll Run and Close Period" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Payroll Run and Close Period</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" data-template="{PayrollCalanderID}" />
        <fieldset>
            <label>Payroll <select name="PayrollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period <select name="PaytimePeriodID" data-source="api/Payroll/GetPaytimePeriod?c={PayrollCalanderID}" data-method="post" data-value="PAYPERIODSDATESID" data-text="PERIODNAME"></select></label>
            <label>Element set <select name="ElementSetID" data-source="api/Payroll/GetElementSet" data-method="post" data-value="ELEMENTSETID" data-text="ELEMENTSETNAME"></select></label>
        </fieldset>
        <button type="button" data-route="api/Payroll/RunPayroll">Run payroll</button>
        <button type="button" data-route="api/Payroll/CloseCurrentPeriod" data-confirm="Close the open period?">Close current period</button>
        <button type="button" data-route="api/Payroll/PublishSalaryForCurrentPeriod">Publish salary of current period</button>
        <button type="button" data-route="api/Payroll/PublishPayrollPeriod">Publish period</button>
        <button type="button" data-route="api/Payroll/UnPublishPayrollPeriod">Unpublish period</button>
        <button type="button" data-route="api/Payroll/GetActivePeriodName?o={OrgId}&c={PayrollCalanderID}" data-method="get">Active period</button>
        <button type="button" data-route="api/Payroll/GetCheckingBSR" data-target="#bsr">BSR employees of the payroll</button>
        <h4>Periods</h4>
        <table data-source="api/Payroll/GetRunPaytimePeriod?c={PayrollCalanderID}" data-method="post" data-columns="PAYPERIODSDATESID,PERIODNAME,STATUS,PAYROLLRUNSTATUS,PUBLISHSALARY"></table>
        <h4>Closed periods</h4>
        <table data-source="api/Payroll/GetClosedPeriod?o={OrgId}&pId={PayrollCalanderID}"></table>
        <h4>Last published period</h4>
        <table data-source="api/Payroll/GetLastPublishedPayrollPeriod?o={OrgId}&pId={PayrollCalanderID}"></table>
        <h4>BSR employees</h4>
        <table id="bsr"></table>
    </div>
    <div data-screen>
        <h3>Roll back a payroll run</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ElementID" value="0" />
            <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period id <input type="number" name="PayPeriodsDatesID" /></label>
        </fieldset>
        <button type="button" data-route="api/RollbackRunPayroll/Rollback?OrgId={OrgId}&ElementID={ElementID}&PayRollCalanderID={PayRollCalanderID}&PayPeriodsDatesID={PayPeriodsDatesID}" data-method="get" data-confirm="Roll back this run?">Roll back the payroll run</button>
        <table data-source="api/RollbackRunPayroll/GetOpenPayrolls" data-method="post" data-columns="PAYROLLCALANDERID,NAME,PAYPERIODSDATESID,PERIODNAME,ELEMENTSETNAME,PAYROLLRUNSTATUS,STATUS"></table>
    </div>
    <div data-screen>
        <h3>Registers and salary slips</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="StartDate" />
        <input type="hidden" name="EndDate" />
        <fieldset>
            <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period id <input type="number" name="PayPeriodsDatesID" /></label>
            <label>Element set id <input type="number" name="ElementSetID" /></label>
            <label>Employee id (0: all) <input type="number" name="EmployeeID" /></label>
        </fieldset>
        <button type="button" data-route="api/PayrollRegister/ExportToExcel?OrgId={OrgId}&ElementSetID={ElementSetID}&PayRollCalanderID={PayRollCalanderID}&PayPeriodsDatesID={PayPeriodsDatesID}&EmployeeID={EmployeeID}" data-method="get">Payroll register (workbook)</button>
        <button type="button" data-route="api/TaxRegister/ExportTaxRegister?OrgId={OrgId}&PayRollCalanderID={PayRollCalanderID}&PayPeriodsDatesID={PayPeriodsDatesID}&EmployeeID={EmployeeID}" data-method="get">Tax register (workbook)</button>
        <button type="button" data-route="api/SalarySlip/{OrgId}/{EmployeeID}/{PayRollCalanderID}/{PayPeriodsDatesID}/GetData" data-method="get" data-target="#slip">Salary slip</button>
        <table id="slip"></table>
    </div>
</asp:Content>
