<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CoreHR_Reports.aspx.cs" Inherits="FenleRex.WelneLix.HCM.CoreHRReports" Title="Core HR Reports" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Core HR Reports</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="LoggedUserId" value="<%: Session["LOGGEDEMPID"] %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" data-template="{PayrollCalanderId}" />
        <fieldset>
            <label>Payroll <select name="PayrollCalanderId" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period <select name="PayPeriodDatesId" data-source="api/Payroll/GetPaytimePeriod?c={PayrollCalanderId}" data-method="post" data-value="PAYPERIODSDATESID" data-text="PERIODNAME"></select></label>
            <label>Columns <select multiple name="ReportHeaders"><option value="GROSS_SALARY_BREAKUP">Gross Salary Breakup</option><option value="ASSET_NAME">Asset Name</option><option value="ASSET_ALLOCAT_DATE">Asset Allocat Date</option><option value="ASSET_RETURN_DATE">Asset Return Date</option><option value="BENEFIT_NAME">Benefit Name</option><option value="ENTITLEMENT_AMOUNT">Entitlement Amount</option><option value="BENEFIT_START_DATE">Benefit Start Date</option><option value="BENFEIT_END_DATE">Benfeit End Date</option><option value="EMPLOYEE_NUMBER">Employee Number</option><option value="CONFIRMATIONDATE">Confirmationdate</option><option value="BIRTH_DATE">Birth Date</option><option value="NAME">Name</option><option value="JOINING_DATE">Joining Date</option><option value="CNIC">Cnic</option><option value="CNIC_EXPIRY_DATE">Cnic Expiry Date</option><option value="PROBATION_END_DATE">Probation End Date</option><option value="CURRENT_ADDRESS">Current Address</option><option value="PERMANENT_ADDRESS">Permanent Address</option><option value="FATHER_NAME">Father Name</option><option value="MOTHER_NAME">Mother Name</option><option value="OFFICIAL_EMAIL">Official Email</option><option value="OFFICIAL_CELL_NO">Official Cell No</option><option value="GENDER">Gender</option><option value="EMPLOYEE_TYPE">Employee Type</option><option value="EMPLOYEE_STATUS">Employee Status</option><option value="ORGANIZATION_NAME">Organization Name</option><option value="POSITION_NAME">Position Name</option><option value="SUPERVISOR_NAME">Supervisor Name</option><option value="PAYROLL_NAME">Payroll Name</option><option value="SHIFT_NAME">Shift Name</option><option value="GRADE_NAME">Grade Name</option><option value="DEGREE_NAME">Degree Name</option><option value="DEGREE_END_DATE">Degree End Date</option><option value="PREVIOUS_EMP_NAME">Previous Emp Name</option><option value="PREVIOUS_EMP_JOB">Previous Emp Job</option><option value="BANK_NAME">Bank Name</option><option value="BRANCH_NAME">Branch Name</option><option value="BRANCH_CODE">Branch Code</option><option value="ACCOUNT_NO">Account No</option><option value="IBAN">Iban</option><option value="LOCATION_NAME">Location Name</option><option value="PERSONALCELLNO">Personalcellno</option><option value="SALARY">Salary</option></select></label>
        </fieldset>
        <button type="button" data-route="api/CoreHRReports/GetData" data-target="#report">Show report</button>
        <table id="report"></table>
    </div>
</asp:Content>
