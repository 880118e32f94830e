<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="GHClaimRegistration.aspx.cs" Inherits="FenleRex.WelneLix.GHCLaims.GHClaimRegistration" Title="GH Claim Registration" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">GH Claim Registration</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("CLAIM_REGISTRATION_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildClaimRegistration") %>" />
        <input type="hidden" name="datefields" value="EVENT_DATE,REPORTING_DATE,ADMISSION_DATE,DISCHARGE_DATE" />
        <input type="hidden" name="ExtraClause" data-template="where CLAIM_NO={CLAIM_NO} and CLAIM_YEAR={CLAIM_YEAR} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and SUB_PRODUCT_CODE={SUB_PRODUCT_CODE}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Policy application <input type="number" name="APPLICATION_ID" data-column /></label>
            <label>Sub product <input type="number" name="SUB_PRODUCT_CODE" data-column /></label>
            <label>Claim no <input type="text" name="CLAIM_NO" data-column readonly /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" data-column readonly /></label>
            <label>Registration no <input type="text" name="CLAIM_REGISTRATION_NO" data-column readonly /></label>
            <label>Policy <select name="POLICY_NO" data-column data-source="api/ClaimRegistration/GetPolicies" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{SUB_PRODUCT_CODE}"}' data-value="POLICYNUMBER" data-text="POLICYNUMBER"></select></label>
            <label>Policy holder <input type="text" name="POLICY_HOLDER" data-column /></label>
            <label>Employee <select name="EMPLOYEE_ID" data-column data-source="api/ClaimEntity/GetGHEmployee" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{POLICY_NO}"}'></select></label>
            <label>Member (insured id) <input type="number" name="INSURED_ID" data-column /></label>
            <label>Endorsement no <input type="text" name="ENDORSEMENT_NO" data-column /></label>
            <label>Issue count <input type="text" name="ISSUE_COUNT" data-column /></label>
            <label>Plan code <input type="text" name="PLAN_CODE" /></label>
            <label>Event date (dd/mm/yyyy) <input type="text" name="EVENT_DATE" data-column /></label>
            <label>Reporting date (dd/mm/yyyy) <input type="text" name="REPORTING_DATE" data-column /></label>
            <label>Admission date (dd/mm/yyyy) <input type="text" name="ADMISSION_DATE" data-column /></label>
            <label>Discharge date (dd/mm/yyyy) <input type="text" name="DISCHARGE_DATE" data-column /></label>
            <label>Hospital type <select name="HOSPITAL_TYPE" data-column><option value="P">Panel</option><option value="N">Non-panel</option></select></label>
            <label>Hospital <input type="text" name="PANEL_HOSPITAL" data-column /></label>
            <label>Loss type <input type="text" name="LOSS_TYPE" data-column /></label>
            <label>Loss nature <input type="text" name="LOSS_NATURE" data-column /></label>
            <label>Initial claim amount <input type="number" step="any" name="INITIAL_CLAIM_AMOUNT" data-column /></label>
            <label>Total days <input type="number" name="TOTAL_DAYS" data-column /></label>
            <label>Remarks <input type="text" name="REMARKS" data-column /></label>
            <label>Benefit <select name="BENEFIT_CODE" data-source="api/GHClaimRegistration/GetGHBenefitDetail" data-method="post" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{b}","p3":"{ISSUE_COUNT}","p4":"{ENDORSEMENT_NO}","p5":"{INSURED_ID}","p6":"{POLICY_NO}","p7":"{PLAN_CODE}"}' data-value="BENEFIT_CODE" data-text="BENEFIT_DESC"></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Register claim</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update claim</button>
        <button type="button" data-route="api/ClaimRegistration/SaveClaimIntimation/" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","SelectedBenefitList":[{"BENEFIT_CODE":"{BENEFIT_CODE}"}]}' data-confirm="Transfer this claim to intimation?">Transfer to intimation</button>
        <button type="button" data-route="api/GHClaimRegistration/GetPolicyPools" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{b}","p3":"{ISSUE_COUNT}","p4":"{ENDORSEMENT_NO}","p5":"{POLICY_NO}"}' data-target="#pools">Policy pools</button>
        <button type="button" data-route="api/GHClaimRegistration/GetConditionMapping" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{b}","p3":"{ISSUE_COUNT}","p4":"{ENDORSEMENT_NO}","p5":"{INSURED_ID}","p6":"{POLICY_NO}","p7":"{PLAN_CODE}","p8":"{BENEFIT_CODE}"}' data-target="#conditions">Conditions</button>
        <button type="button" data-route="api/GHClaimRegistration/GetExclusionMapping" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{b}","p3":"{ISSUE_COUNT}","p4":"{ENDORSEMENT_NO}","p5":"{INSURED_ID}","p6":"{POLICY_NO}","p7":"{PLAN_CODE}","p8":"{BENEFIT_CODE}"}' data-target="#conditions">Exclusions</button>
        <button type="button" data-clear>New</button>
        <table id="pools"></table>
        <table id="conditions"></table>
        <table data-source="api/ClaimRegistration/GetLookUp" data-method="post" data-body='{"o":"{o}","p1":"{b}","p2":"{SUB_PRODUCT_CODE}","p3":"{APPLICATION_ID}"}' data-columns="CLAIM_REGISTRATION_NO,CLAIM_NO,CLAIM_YEAR,POLICY_NO,EMPLOYEE_ID,INSURED_ID,EVENT_DATE,INITIAL_CLAIM_AMOUNT,IS_TRANSFERRED,CANCEL_TAG"></table>
    </div>
</asp:Content>
