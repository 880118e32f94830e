<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimRegistration.aspx.cs" Inherits="FenleRex.WelneLix.ClaimEntity.ClaimRegistration" Title="Claim Registration" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Registration</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("CLAIM_REGISTRATION_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildClaimRegistration") %>" />
        <input type="hidden" name="datefields" value="EVENT_DATE,REPORTING_DATE,ADMISSION_DATE,DISCHARGE_DATE" />
        <input type="hidden" name="ExtraClause" data-template="where CLAIM_NO={CLAIM_NO} and CLAIM_YEAR={CLAIM_YEAR} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and SUB_PRODUCT_CODE={SUB_PRODUCT_CODE}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Policy application <input type="number" name="APPLICATION_ID" data-column /></label>
            <label>Sub product <input type="number" name="SUB_PRODUCT_CODE" data-column /></label>
            <label>Claim no <input type="text" name="CLAIM_NO" data-column readonly /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" data-column readonly /></label>
            <label>Registration no <input type="text" name="CLAIM_REGISTRATION_NO" data-column readonly /></label>
            <label>Policy <select name="POLICY_NO" data-column data-source="api/ClaimEntity/GetPolicyNumber" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{EVENT_DATE}","p3":"{POLICY_HOLDER}"}' data-value="MASTER_REF_NO" data-text="MASTER_REF_NO"></select></label>
            <label>Policy issue count <input type="number" name="ISSUE_COUNT" /></label>
            <label>Policy holder <input type="text" name="POLICY_HOLDER" data-column /></label>
            <label>Endorsement no <input type="text" name="ENDORSEMENT_NO" data-column /></label>
            <label>Insured id <input type="number" name="INSURED_ID" data-column /></label>
            <label>Insured name reported <input type="text" name="INSURED_NAME_REPORTED" data-column /></label>
            <label>Event date (dd/mm/yyyy) <input type="text" name="EVENT_DATE" data-column /></label>
            <label>Reporting date (dd/mm/yyyy) <input type="text" name="REPORTING_DATE" data-column /></label>
            <label>Loss type <input type="text" name="LOSS_TYPE" data-column /></label>
            <label>Loss nature <input type="text" name="LOSS_NATURE" data-column /></label>
            <label>Cause of loss <input type="text" name="CAUSE_OF_LOSS" data-column /></label>
            <label>Initial claim amount <input type="number" step="any" name="INITIAL_CLAIM_AMOUNT" data-column /></label>
            <label>Total days <input type="number" name="TOTAL_DAYS" data-column /></label>
            <label>Reported by <input type="text" name="REPORTED_BY" data-column /></label>
            <label>Reporter mobile <input type="text" name="REPORTED_MOB_NM" data-column /></label>
            <label>Reporter e-mail <input type="text" name="REPORTED_EMAIL" data-column /></label>
            <label>Cause detail <input type="text" name="CAUSE_DETAIL" data-column /></label>
            <label>Remarks <input type="text" name="REMARKS" data-column /></label>
            <label>Benefit <select name="BENEFIT_CODE" data-source="api/ClaimRegistration/GetBenefitDetail" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","b":"{b}","p1":"{ISSUE_COUNT}","p2":"{ENDORSEMENT_NO}","p3":"{INSURED_ID}","p4":"{LOSS_TYPE}","p5":"{LOSS_NATURE}","p6":"{POLICY_NO}","p7":"{EVENT_DATE}"}' data-value="BENEFIT_CODE" data-text="BENEFIT_DESC"></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Register claim</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update claim</button>
        <button type="button" data-route="api/ClaimRegistration/SaveClaimRequestBenefits/" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","PolicyNo":"{POLICY_NO}","InsuredId":"{INSURED_ID}","EventDate":"{EVENT_DATE}","SelectedBenefitList":[{"BENEFIT_CODE":"{BENEFIT_CODE}"}]}'>Save benefit</button>
        <button type="button" data-route="api/ClaimRegistration/SaveClaimIntimation/" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","SelectedBenefitList":[{"BENEFIT_CODE":"{BENEFIT_CODE}"}]}' data-confirm="Transfer this claim to intimation?">Transfer to intimation</button>
        <button type="button" data-route="api/ClaimRegistration/CancelClaimRegistration" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}"}' data-confirm="Cancel this claim?">Cancel claim</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ClaimEntity/GetPolicyNumber" data-method="post" data-body='{"o":"{o}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{EVENT_DATE}","p3":"{POLICY_HOLDER}"}' data-columns="MASTER_REF_NO,GDH_DOC_REFERENCE_NO,ENDORSEMENT_NO,ISSUE_COUNT"></table>
        <table data-source="api/ClaimRegistration/GetSavedClaimRequestBenefits" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{CLAIM_NO}","p3":"{CLAIM_YEAR}"}'></table>
        <table data-source="api/ClaimRegistration/CustomQueryRegRequiredDocuments" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","b":"{b}","p1":"{CLAIM_NO}","p2":"{CLAIM_YEAR}","p3":"{SUB_PRODUCT_CODE}"}'></table>
        <table data-source="api/ClaimRegistration/GetLookUp" data-method="post" data-body='{"o":"{o}","p1":"{b}","p2":"{SUB_PRODUCT_CODE}","p3":"{APPLICATION_ID}"}' data-columns="CLAIM_REGISTRATION_NO,CLAIM_NO,CLAIM_YEAR,POLICY_NO,INSURED_ID,INSURED_PERSON,EVENT_DATE,REPORTING_DATE,INITIAL_CLAIM_AMOUNT,IS_TRANSFERRED,CANCEL_TAG"></table>
    </div>
</asp:Content>
