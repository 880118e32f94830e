<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILClaimProcessing.aspx.cs" Inherits="FenleRex.WelneLix.ILClaim.ILClaimProcessing" Title="IL Claim Processing" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">IL Claim Processing</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <label>Policy application <input type="number" name="a" /></label>
            <label>Product <input type="text" name="PRODUCT_CODE" /></label>
            <label>Sub product <input type="text" name="SUB_PRODUCT_CODE" /></label>
            <label>Claim no <input type="text" name="CLAIM_NO" /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" /></label>
            <label>Policy no <input type="text" name="POLICY_NO" /></label>
            <label>Benefit <select name="BENEFIT_CODE" data-source="api/ILClaimProcessing/CustomQueryForBenefit?o={o}&amp;a={a}&amp;b={b}&amp;p1={SUB_PRODUCT_CODE}&amp;p2={CLAIM_NO}&amp;p3={CLAIM_YEAR}" data-value="BENEFIT_CODE" data-text="BENEFIT_DESC"></select></label>
            <label>Assessment id <input type="number" name="ASSESSMENT_ID" /></label>
            <label>Assessment date (dd/mm/yyyy) <input type="text" name="ASSESSMENT_DATE" /></label>
            <label>Assessment amount <input type="number" step="any" name="ASSESSMENT_AMOUNT" /></label>
            <label>Assessment status <select name="ASSESSMENT_STATUS"><option value="P">Pending</option><option value="A">Approved</option><option value="R">Rejected</option></select></label>
            <label>Notes <input type="text" name="NOTES" /></label>
            <label>Document reference key <input type="text" name="DOC_REFERENCE_KEY" /></label>
        </fieldset>
        <button type="button" data-route="api/ILClaimProcessing/SaveAssessment" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{a}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","PolicyNo":"{POLICY_NO}","BENEFIT_CODE":"{BENEFIT_CODE}","ASSESSMENT_ID":"{ASSESSMENT_ID}","ASSESSMENT_DATE":"{ASSESSMENT_DATE}","ASSESSMENT_AMOUNT":"{ASSESSMENT_AMOUNT}","ASSESSMENT_STATUS":"{ASSESSMENT_STATUS}","NOTES":"{NOTES}","DOC_REFERENCE_KEY":"{DOC_REFERENCE_KEY}"}'>Save assessment</button>
        <button type="button" data-route="api/ILClaimProcessing/ReprocessAnnuities" data-body='{"o":"{o}","b":"{b}","a":"{a}","p1":"{CLAIM_NO}","p2":"{CLAIM_YEAR}","p3":"{SUB_PRODUCT_CODE}","p4":"{BENEFIT_CODE}","p5":"{ASSESSMENT_ID}","p6":"{DOC_REFERENCE_KEY}"}'>Reprocess annuities</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILClaimProcessing/GetILClaimAssessment" data-method="post" data-body='{"o":"{o}","a":"{a}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{CLAIM_NO}","p3":"{BENEFIT_CODE}","p4":"{CLAIM_YEAR}"}'></table>
        <table data-source="api/ILClaimProcessing/CustomQueryILRequiredDocuments?o={o}&amp;a={a}&amp;p1={CLAIM_NO}&amp;p2={CLAIM_YEAR}"></table>
        <table data-source="api/ILClaimProcessing/GetILClaimProcessingLookUp" data-method="post" data-body='{"o":"{o}","b":"{b}","a":"{a}","p1":"{PRODUCT_CODE}","p2":"{SUB_PRODUCT_CODE}"}'></table>
    </div>
</asp:Content>
