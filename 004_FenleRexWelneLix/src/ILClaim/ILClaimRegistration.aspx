<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILClaimRegistration.aspx.cs" Inherits="FenleRex.WelneLix.ILClaim.ILClaimRegistration" Title="IL Claim Registration" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">IL Claim Registration</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("CLAIM_REGISTRATION_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildClaimRegistration") %>" />
        <input type="hidden" name="datefields" value="EVENT_DATE,REPORTING_DATE" />
        <input type="hidden" name="ExtraClause" data-template="where CLAIM_NO={CLAIM_NO} and CLAIM_YEAR={CLAIM_YEAR} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and SUB_PRODUCT_CODE={SUB_PRODUCT_CODE}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Policy application <input type="number" name="APPLICATION_ID" data-column /></label>
            <label>Product <input type="text" name="MainProductCode" /></label>
            <label>Sub product <input type="number" name="SUB_PRODUCT_CODE" data-column /></label>
            <label>Claim no <input type="text" name="CLAIM_NO" data-column readonly /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" data-column readonly /></label>
            <label>Registration no <input type="text" name="CLAIM_REGISTRATION_NO" data-column readonly /></label>
            <label>Event date (dd/mm/yyyy) <input type="text" name="EVENT_DATE" data-column /></label>
            <label>Reporting date (dd/mm/yyyy) <input type="text" name="REPORTING_DATE" data-column /></label>
            <label>CNIC <input type="text" name="ITEM_CNIC_NO" data-column /></label>
            <label>Policy <select name="POLICY_NO" data-column data-source="api/ILClaimRegistration/GetPolicyAgainstEventDate" data-method="post" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{EVENT_DATE}"}' data-value="MASTER_REF_NO" data-text="MASTER_REF_NO"></select></label>
            <label>Policy holder <input type="text" name="POLICY_HOLDER" data-column /></label>
            <label>Insured id <input type="number" name="INSURED_ID" data-column /></label>
            <label>Loss type <input type="text" name="LOSS_TYPE" data-column /></label>
            <label>Loss nature <input type="text" name="LOSS_NATURE" data-column /></label>
            <label>Proximate cause <input type="text" name="PROXIMATE_CAUSE" data-column /></label>
            <label>Initial claim amount <input type="number" step="any" name="INITIAL_CLAIM_AMOUNT" data-column /></label>
            <label>Reported by <input type="text" name="REPORTED_BY" data-column /></label>
            <label>Remarks <input type="text" name="REMARKS" data-column /></label>
            <label>Benefit <select name="BENEFIT_CODE" data-source="api/ILClaimRegistration/GetILBenefits" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","b":"{BranchId}","p1":"{SUB_PRODUCT_CODE}","p2":"{POLICY_NO}","p3":"{LOSS_TYPE}","p4":"{EVENT_DATE}","p5":"{LOSS_NATURE}"}' data-value="BENEFIT_CODE" data-text="BENEFIT_DESC"></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Register claim</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update claim</button>
        <button type="button" data-route="api/ILClaimRegistration/SaveILClaimIntimation" data-body='{"OrgId":"{o}","BranchId":"{BranchId}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","SelectedBenefitList":[{"BENEFIT_CODE":"{BENEFIT_CODE}"}]}' data-confirm="Transfer this claim to intimation?">Transfer to intimation</button>
        <button type="button" data-route="api/ILClaimRegistration/GetCNICAgainstPolicy" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{EVENT_DATE}","p3":"{POLICY_NO}"}' data-target="#insured">Insured of the policy</button>
        <button type="button" data-clear>New</button>
        <table id="insured"></table>
        <table data-source="api/ILClaimRegistration/GetILClaimLookUp" data-method="post" data-body='{"o":"{o}","b":"{BranchId}","a":"{APPLICATION_ID}","p1":"{MainProductCode}","p2":"{SUB_PRODUCT_CODE}"}'></table>
    </div>
</asp:Content>
