<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimProcessing.aspx.cs" Inherits="FenleRex.WelneLix.ClaimEntity.ClaimProcessing" Title="Claim Processing" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Processing</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("TK_CLAIM_INTIMATION_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildClaimProcessing") %>" />
        <input type="hidden" name="datefields" value="EVENT_DATE,REPORTING_DATE" />
        <input type="hidden" name="ExtraClause" data-template="where CLAIM_NO={CLAIM_NO} and CLAIM_YEAR={CLAIM_YEAR} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and SUB_PRODUCT_CODE={SUB_PRODUCT_CODE}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Policy application <input type="number" name="APPLICATION_ID" data-column /></label>
            <label>Sub product <input type="text" name="SUB_PRODUCT_CODE" data-column /></label>
            <label>Claim no <input type="text" name="CLAIM_NO" data-column /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" data-column /></label>
            <label>Claim reference <input type="text" name="CLAIM_REFERENCE_NO" readonly /></label>
            <label>Policy no <input type="text" name="POLICY_NO" data-column /></label>
            <label>Insured id <input type="number" name="INSURED_ID" data-column /></label>
            <label>Event date (dd/mm/yyyy) <input type="text" name="EVENT_DATE" data-column /></label>
            <label>Reporting date (dd/mm/yyyy) <input type="text" name="REPORTING_DATE" data-column /></label>
            <label>Loss type <input type="text" name="LOSS_TYPE" data-column /></label>
            <label>Loss nature <input type="text" name="LOSS_NATURE" data-column /></label>
            <label>Total days <input type="number" name="TOTAL_DAYS" data-column /></label>
            <label>Remarks <input type="text" name="REMARKS" data-column /></label>
            <label>Claim status <input type="text" name="CLAIM_STATUS" readonly /></label>
        </fieldset>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update claim</button>
        <fieldset>
            <label>Benefit <select name="BENEFIT_CODE" data-source="api/ClaimEntity/GetSavedClaimBenefits" data-method="post" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{CLAIM_NO}","p3":"{b}","p4":"{SUB_PRODUCT_CODE}","p5":"{INSURED_ID}","p6":"{CLAIM_YEAR}"}' data-value="BENEFIT_CODE" data-text="BENEFIT_DESC"></select></label>
            <label>Assessment id <input type="number" name="ASSESSMENT_ID" /></label>
            <label>Assessment date (dd/mm/yyyy) <input type="text" name="ASSESSMENT_DATE" /></label>
            <label>Assessment amount <input type="number" step="any" name="ASSESSMENT_AMOUNT" /></label>
            <label>Assessment status <select name="ASSESSMENT_STATUS"><option value="P">Pending</option><option value="A">Approved</option><option value="R">Rejected</option></select></label>
            <label>Retention claim amount <input type="number" step="any" name="RETENTION_CLAIM_AMOUNT" value="0" /></label>
            <label>Quota share sum assured <input type="number" step="any" name="QUOTA_SHARE_SA" value="0" /></label>
            <label>Quota share amount <input type="number" step="any" name="QUOTA_SHARE_AMOUNT" value="0" /></label>
            <label>Excess amount <input type="number" step="any" name="EXCESS_AMOUNT" value="0" /></label>
            <label>Notes <input type="text" name="NOTES" /></label>
            <label>Settlement id <input type="number" name="SETTLEMENT_ID" /></label>
            <label>Reserve id <input type="number" name="RESERVE_ID" /></label>
            <label>Cancellation reason <select name="CLAIM_CANCELLATION_REASON" data-source="api/ClaimEntity/GetClaimCancellationReason" data-method="post" data-body='{"o":"{o}"}'></select></label>
            <label>Reopen reason <select name="REOPEN_REASON" data-source="api/ClaimEntity/GetClaimReopenReason" data-method="post" data-body='{"o":"{o}"}'></select></label>
        </fieldset>
        <button type="button" data-route="api/ClaimEntity/SaveAssessment" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","PolicyNo":"{POLICY_NO}","InsuredId":"{INSURED_ID}","BENEFIT_CODE":"{BENEFIT_CODE}","ASSESSMENT_ID":"{ASSESSMENT_ID}","ASSESSMENT_DATE":"{ASSESSMENT_DATE}","ASSESSMENT_AMOUNT":"{ASSESSMENT_AMOUNT}","ASSESSMENT_STATUS":"{ASSESSMENT_STATUS}","NOTES":"{NOTES}","RETENTION_CLAIM_AMOUNT":"{RETENTION_CLAIM_AMOUNT}","QUOTA_SHARE_SA":"{QUOTA_SHARE_SA}","QUOTA_SHARE_AMOUNT":"{QUOTA_SHARE_AMOUNT}","EXCESS_AMOUNT":"{EXCESS_AMOUNT}"}'>Save assessment</button>
        <button type="button" data-route="api/ClaimEntity/PostReserveSettlement" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","PolicyNo":"{POLICY_NO}","BENEFIT_CODE":"{BENEFIT_CODE}","SETTLEMENT_ID":"{SETTLEMENT_ID}","RESERVE_ID":"{RESERVE_ID}"}'>Post reserve / settlement</button>
        <button type="button" data-route="api/ClaimEntity/ReverseSettlement" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","BENEFIT_CODE":"{BENEFIT_CODE}","SETTLEMENT_ID":"{SETTLEMENT_ID}"}' data-confirm="Reverse this settlement?">Reverse settlement</button>
        <button type="button" data-route="api/ClaimEntity/MarkRequiredDocCompleted" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}"}'>Mark documents completed</button>
        <button type="button" data-route="api/ClaimEntity/ReopenClaim" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","BENEFIT_CODE":"{BENEFIT_CODE}","REOPEN_REASON":"{REOPEN_REASON}"}'>Reopen claim</button>
        <button type="button" data-route="api/ClaimProcessing/CancelClaim" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{APPLICATION_ID}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","CLAIM_CANCELLATION_REASON":"{CLAIM_CANCELLATION_REASON}"}' data-confirm="Cancel this claim?">Cancel claim</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ClaimEntity/GetClaimAssessment" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{CLAIM_NO}","p3":"{BENEFIT_CODE}","p4":"{CLAIM_YEAR}"}'></table>
        <table data-source="api/ClaimEntity/GetSavedClaimBenefits" data-method="post" data-body='{"o":"{o}","p1":"{APPLICATION_ID}","p2":"{CLAIM_NO}","p3":"{b}","p4":"{SUB_PRODUCT_CODE}","p5":"{INSURED_ID}","p6":"{CLAIM_YEAR}"}'></table>
        <table data-source="api/ClaimProcessing/GetLookUp" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","p1":"{b}","p2":"{SUB_PRODUCT_CODE}"}'></table>
    </div>
</asp:Content>
