<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="FinalSettlementProcess.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.FinalSettlementProcess" Title="Final Settlement Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Final Settlement Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FINAL_SETTLEMENT_PROCESS_T") %>" />
        <input type="hidden" name="snofield" value="FINAL_SETTLMENT_ID" />
        <input type="hidden" name="ExtraClause" data-template="where FINAL_SETTLMENT_ID={FINAL_SETTLMENT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="datefields" value="NOTIFY_DATE,LAST_DATE" />
        <input type="hidden" name="p1" data-template="{a}" />
        <input type="hidden" name="p4" data-template="{EMPLOYEE_ID}" />
        <input type="hidden" name="p6" data-template="{FINAL_SETTLMENT_ID}" />
        <input type="hidden" name="p2" data-template="{PayRollCalanderID}" />
        <input type="hidden" name="p3" data-template="{PayPeriodsDatesID}" />
        <input type="hidden" name="p5" data-template="{ElementID}" />
        <fieldset>
            <input type="hidden" name="FINAL_SETTLMENT_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Employee whose employment ended <select name="EMPLOYEE_ID" data-column data-source="api/EmployeeSetup/GetEmployeeEnd" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAME"></select></label>
            <label>Notify date (dd/mm/yyyy) <input type="text" name="NOTIFY_DATE" data-column /></label>
            <label>Last date (dd/mm/yyyy) <input type="text" name="LAST_DATE" data-column /></label>
            <label>Reason <input type="text" name="REASON" data-column /></label>
            <label>Remarks <input type="text" name="REMARKS" data-column /></label>
            <label>Eligible for rehire <select name="ELIGIBLE_FOR_REHIRE" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
            <input type="hidden" name="FINAL_SETTLEMENT_TAG" data-column value="N" />
        </fieldset>
        <fieldset>
            <label>Payroll <select name="PayRollCalanderID" data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period id <input type="number" name="PayPeriodsDatesID" /></label>
            <label>Element of the quick pay <select name="ElementID" data-source="api/CommonParamsHRMS/GetElements" data-method="post" data-value="ELEMENTID" data-text="ELEMENTNAME"></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/EmployeeSetup/RunFinalSettlementProcess">Run final settlement</button>
        <button type="button" data-route="api/EmployeeSetup/RunRollBackProcess">Roll back final settlement</button>
        <h4>Ended employments</h4>
        <table data-source="api/EmployeeSetup/GetEndEmployment" data-method="post" data-columns="EMPLOYEEID,EMPLOYEENAME,NOTIFYDATE_DISP,LASTDATE_DISP"></table>
    </div>
    <div data-screen>
        <h3>Final settlements of an employee</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
            <label>Employee <select name="p2" data-source="api/EmployeeSetup/GetEmployeeEnd" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAME"></select></label>
        <table data-source="api/EmployeeSetup/GetEndEmploymentFS?e={p2}" data-method="post" data-columns="FINAL_SETTLMENT_ID,EMPLOYEE_ID,LASTDATE_DISP,NOTIFYDATE_DISP,FINALPROCESSDATE_DISP,FINAL_SETTLEMENT_TAG,REASON,REMARKS"></table>
    </div>
</asp:Content>
