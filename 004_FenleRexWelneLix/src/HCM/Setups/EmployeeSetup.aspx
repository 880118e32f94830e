<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EmployeeSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.EmployeeSetup" Title="Employee Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Employee Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen id="employee">
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("Employee") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildEmployee") %>" />
        <input type="hidden" name="snofield" value="EmployeeID" />
        <input type="hidden" name="datefields" value="BirthDate,DateOfJoining" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="EmployeeSetup" />
        <input type="hidden" name="ExtraClause" data-template="where EmployeeID={EmployeeID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="EmployeeID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Employee number <input type="text" name="EmployeeNumber" data-column /></label>
            <label>First name <input type="text" name="FIRSTNAME" data-column /></label>
            <label>Middle name <input type="text" name="MiddleName" data-column /></label>
            <label>Last name <input type="text" name="LASTNAME" data-column /></label>
            <label>Father name <input type="text" name="FatherName" data-column /></label>
            <label>Official e-mail <input type="email" name="OfficialEmail" data-column /></label>
            <label>National identifier (CNIC) <input type="text" name="NationalIdentifier" data-column /></label>
            <label>Gender <select name="Gender" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>","p3":"Gender"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Birth date (dd/mm/yyyy) <input type="text" name="BirthDate" data-column /></label>
            <label>Date of joining (dd/mm/yyyy) <input type="text" name="DateOfJoining" data-column /></label>
            <label>Cell no <input type="text" name="PersonalCellNo" data-column /></label>
            <label>Employee status <select name="EmployeeStatus" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>","p3":"Employee Status"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Active <select name="Active" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/EmployeeSetup/RestoreEmployment/{ORG_ID}/{EmployeeID}">Restore employment</button>
        <button type="button" data-route="api/EmployeeSetup/CheckBirthDay">Birthday today?</button>
        <button type="button" data-clear>New</button>
        <label>BSR job openings <select name="BSR_JOB_OPENING_ID" data-source="api/EmployeeSetup/GetBSR" data-method="post" data-value="JOB_OPENING_ID" data-text="POSTING_TITLE"></select></label>
        <table data-source="api/EmployeeSetup/GetData" data-method="post" data-columns="EMPLOYEEID,EMPLOYEENUMBER,EMPLOYEENAME,OFFICIALEMAIL,GENDER,BIRTHDATE_DISP,DATEOFJOINING_DISP,PAYROLLNAME,ACTIVE"></table>
    </div>

    <div data-screen id="assignment">
        <h3>Assignment (supervisor, payroll): choose an employee for a new one, or an assignment to change it</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("Assignments") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildEmployeeAssignment") %>" />
        <input type="hidden" name="snofield" value="AssignmentID" />
        <input type="hidden" name="datefields" value="DATEFROM,DATETO" />
        <input type="hidden" name="ExtraClause" data-template="where AssignmentID={AssignmentID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="AssignmentID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="EmployeeID" data-column />
            <label>Employee <input type="text" name="EmployeeName" readonly /></label>
            <label>Employee number <input type="text" name="EmployeeNumber" data-column /></label>
            <label>Position <select name="PositionID" data-column data-source="api/CommonParamsHRMS/GetPosition" data-method="post" data-value="POSITIONID" data-text="POSITIONNAME"></select></label>
            <label>Supervisor <select name="SupervisorNo" data-column data-source="api/CommonParamsHRMS/GetSupervisor" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAME"></select></label>
            <label>Payroll calendar <select name="PayRollCalanderID" data-column data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="DATEFROM" data-column /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="DATETO" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save assignment</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update assignment</button>
        <button type="button" data-clear>New</button>
        <h4>Employees</h4>
        <table data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-columns="EMPLOYEEID,EMPLOYEENUMBER,EMPLOYEENAME"></table>
        <h4>Assignments</h4>
        <table data-source="api/EmployeeAssignment/GetData" data-method="post" data-columns="ASSIGNMENTID,EMPLOYEENUMBER,EMPLOYEENAME,POSITIONNAME,SUPERVISORNO,PAYROLLNAME,DATEFROM_DISP,DATETO_DISP"></table>
    </div>

    <div data-screen id="elements">
        <h3>Elements of the employee</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" data-template="{PayRollCalanderID}" />
        <input type="hidden" name="DetailId" />
        <label>Employee <select name="EmployeeID" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
        <label>Pay period <select name="PayPeriodsDatesID" data-source="api/Payroll/GetPaytimePeriod?c={PayRollCalanderID}" data-method="post" data-value="PAYPERIODSDATESID" data-text="PERIODNAME"></select></label>
        <label>Element <select name="ElementID" data-source="api/CommonParamsHRMS/GetElements" data-method="post" data-value="ELEMENTID" data-text="ELEMENTNAME"></select></label>
        <label>Element value <input type="number" name="ElementValue" /></label>
        <label>Overwrite value <input type="number" name="OverwriteValue" /></label>
        <label>End date (dd/mm/yyyy) <input type="text" name="EndDate" /></label>
        <label>Comments <input type="text" name="Comments" /></label>
        <button type="button" data-route="api/EmployeeElements/Save">Add element</button>
        <button type="button" data-route="api/EmployeeElements/Update">Update element</button>
        <button type="button" data-route="api/EmployeeElements/{DetailId}/Delete/{ORG_ID}" data-method="get" data-confirm="Delete this element entry?">Delete element</button>
        <table data-source="api/EmployeeElements/{ORG_ID}/{a}/{EmployeeID}/{PayRollCalanderID}/{PayPeriodsDatesID}/GetData"></table>
    </div>

    <div data-screen id="salary">
        <h3>Salary</h3>
        <div data-message></div>
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="p1" data-template="{SalaryID}" />
        <input type="hidden" name="SalaryID" />
        <label>Employee <select name="EmployeeID" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <label>From date (dd/mm/yyyy) <input type="text" name="FromDate" /></label>
        <label>Salary <input type="number" name="Salary" /></label>
        <label>Change amount <input type="number" name="ChangeAmount" /></label>
        <label>Change % <input type="number" name="ChangePercentage" /></label>
        <label>Component id (Component Type) <input type="number" name="ComponentTypeId" /></label>
        <label>Status <select name="SalaryStatus"><option value="A">Active</option><option value="I">Inactive</option></select></label>
        <button type="button" data-route="api/EmployeeSalary/Save">Save salary</button>
        <button type="button" data-route="api/EmployeeSalary/Delete" data-confirm="Delete this salary?">Delete salary</button>
        <table data-source="api/EmployeeSalary/{EmployeeID}/GetData/{ORG_ID}"></table>
        <h4>Components of the chosen salary</h4>
        <table data-source="api/CommonParamsHRMS/GetEmployeeSalaryComponents?s={SalaryID}" data-method="post"></table>
    </div>

    <div data-screen id="details">
        <h3>Details of an employee</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="APP_ID" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <label>Employee <select name="p1" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <label>Attachment serial no <input type="number" name="SerialNo" /></label>
        <label>File <input type="file" name="file" /></label>
        <label>Picture file name <input type="text" name="f" /></label>
        <button type="button" data-route="api/EmployeeSetup/{p1}/{SerialNo}/UploadAttachment">Upload attachment</button>
        <button type="button" data-route="api/EmployeeSetup/{ORG_ID}/UploadProfilePic">Upload profile picture</button>
        <button type="button" data-route="api/EmployeeSetup/ViewProfilePic?ORG_ID={ORG_ID}&amp;f={f}" data-method="get">View profile picture</button>
        <h4>Assignment</h4>
        <table data-source="api/EmployeeAssignment/GetData?e={p1}" data-method="post"></table>
        <h4>Assignment history</h4>
        <table data-source="api/EmployeeAssignmentHistory/GetData?e={p1}" data-method="post"></table>
        <h4>Qualifications</h4>
        <table data-source="api/EmployeeSetup/GetQualificationGrid?e={p1}" data-method="post"></table>
        <h4>Previous employment</h4>
        <table data-source="api/EmployeeSetup/GetPreviousEmploymentGrid/{ORG_ID}/{p1}/{APP_ID}"></table>
        <h4>Family</h4>
        <table data-source="api/EmployeeSetup/GetFamilyDetail?e={p1}" data-method="post"></table>
        <h4>Reportees</h4>
        <table data-source="api/EmployeeSetup/GetReporteeData/{ORG_ID}/{p1}/{APP_ID}"></table>
        <h4>Supervisor</h4>
        <table data-source="api/EmployeeSetup/GetSuperviosrData?e={p1}" data-method="post"></table>
        <h4>Grades mapped to the employee</h4>
        <table data-source="api/EmployeeSetup/CustomQueryGradesUserMapping?o={o}&amp;p1={p1}"></table>
        <h4>Assets and benefits</h4>
        <table data-source="api/EmployeeSetup/CustomQueryAssetAllocation?e={p1}" data-method="post"></table>
        <table data-source="api/EmployeeSetup/CustomQueryBenefitAllocation?e={p1}" data-method="post"></table>
    </div>

    <div data-screen id="payment">
        <h3>Payment method of an employee</h3>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <label>Employee <select name="p2" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <table data-source="api/EmployeeSetup/GetPaymentMethod?e={p2}" data-method="post"></table>
    </div>
</asp:Content>
