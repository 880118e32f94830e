<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ElementEntriesSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.ElementEntriesSetup" Title="Element Entries" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Element Entries</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="AppId" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="p1" data-template="{PayRollCalanderID}" />
        <input type="hidden" name="DetailId" />
        <fieldset>
            <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period <select name="PayPeriodsDatesID" data-source="api/Payroll/GetPaytimePeriod?c={PayRollCalanderID}" data-method="post" data-value="PAYPERIODSDATESID" data-text="PERIODNAME"></select></label>
            <label>Element <select name="ElementID" data-source="api/CommonParamsHRMS/GetElements" data-method="post" data-value="ELEMENTID" data-text="ELEMENTNAME"></select></label>
            <label>Employee <select name="EmployeeID" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Element value <input type="number" name="ElementValue" /></label>
            <label>Overwrite value <input type="number" name="OverwriteValue" /></label>
            <label>End date (dd/mm/yyyy) <input type="text" name="EndDate" /></label>
            <label>Arrear period <input type="number" name="ArrearPeriod" /></label>
            <label>Comments <input type="text" name="Comments" /></label>
        </fieldset>
        <button type="button" data-route="api/EmployeeElements/Save">Add entry</button>
        <button type="button" data-route="api/EmployeeElements/Update">Update entry</button>
        <button type="button" data-route="api/EmployeeElements/{DetailId}/Delete/{ORG_ID}" data-method="get" data-confirm="Delete this entry?">Delete entry</button>
        <button type="button" data-route="api/ElementEntries/{ORG_ID}/{AppId}/{ElementID}/{PayRollCalanderID}/{PayPeriodsDatesID}/{EmployeeID}/RunQuickPay" data-method="get">Quick pay (employee)</button>
        <button type="button" data-route="api/EmployeeElements/GenerateMonthlyElements/{ORG_ID}/{PayRollCalanderID}">Generate monthly elements</button>
        <button type="button" data-route="api/PurgeElement/Delete?OrgId={ORG_ID}&ElementID={ElementID}&PayRollCalanderID={PayRollCalanderID}&PayPeriodsDatesID={PayPeriodsDatesID}" data-confirm="Delete every entry of this element in the period?">Purge element from the period</button>
        <h4>Entries of the element</h4>
        <table data-source="api/ElementEntries/{ORG_ID}/{AppId}/{ElementID}/{PayRollCalanderID}/{PayPeriodsDatesID}/GetData"></table>
        <h4>Employees left out</h4>
        <table data-source="api/ElementEntries/{ORG_ID}/{AppId}/{ElementID}/{PayRollCalanderID}/{PayPeriodsDatesID}/GetExclusions"></table>
        <h4>Entries of the employee</h4>
        <table data-source="api/EmployeeElements/{ORG_ID}/{AppId}/{EmployeeID}/{PayRollCalanderID}/{PayPeriodsDatesID}/GetData" data-columns="ELEMENTENTRIESDETAILID,ELEMENTNAME,DESCRIPTION,ELEMENTVALUE,OVERWRITEVALUE,PAYVALUE,ENDDATE,PROCESSEDFLAG"></table>
        <h4>Entries of the employee, all periods</h4>
        <table data-source="api/EmployeeElements/{ORG_ID}/{AppId}/{EmployeeID}/GetEmployeeElementsFFS"></table>
    </div>
</asp:Content>
