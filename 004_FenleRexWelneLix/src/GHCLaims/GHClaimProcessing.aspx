<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="GHClaimProcessing.aspx.cs" Inherits="FenleRex.WelneLix.GHClaims.GHClaimProcessing" Title="GH Claim Processing" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">GH Claim Processing</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <label>Policy application <input type="number" name="a" /></label>
            <label>Sub product <input type="text" name="SUB_PRODUCT_CODE" /></label>
            <label>Claim no <input type="text" name="CLAIM_NO" /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" /></label>
            <label>Policy no <input type="text" name="POLICY_NO" /></label>
            <label>Endorsement no <input type="text" name="ENDORSEMENT_NO" /></label>
            <label>Member (insured id) <input type="number" name="INSURED_ID" /></label>
            <label>Issue count <input type="text" name="ISSUE_COUNT" /></label>
            <label>Plan code <input type="text" name="PLAN_CODE" /></label>
            <label>Benefit <select name="BENEFIT_CODE" data-source="api/ClaimEntity/GetSavedClaimBenefits" data-method="post" data-body='{"o":"{o}","p1":"{a}","p2":"{CLAIM_NO}","p3":"{b}","p4":"{SUB_PRODUCT_CODE}","p5":"{INSURED_ID}","p6":"{CLAIM_YEAR}"}' data-value="BENEFIT_CODE" data-text="BENEFIT_DESC"></select></label>
            <label>Assessment id <input type="number" name="ASSESSMENT_ID" /></label>
            <label>Assessment date (dd/mm/yyyy) <input type="text" name="ASSESSMENT_DATE" /></label>
            <label>Assessment amount <input type="number" step="any" name="ASSESSMENT_AMOUNT" /></label>
            <label>Assessment status <select name="ASSESSMENT_STATUS"><option value="P">Pending</option><option value="A">Approved</option><option value="R">Rejected</option></select></label>
            <label>Notes <input type="text" name="NOTES" /></label>
        </fieldset>
        <button type="button" data-route="api/ClaimEntity/SaveAssessment" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{a}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","PolicyNo":"{POLICY_NO}","InsuredId":"{INSURED_ID}","BENEFIT_CODE":"{BENEFIT_CODE}","ASSESSMENT_ID":"{ASSESSMENT_ID}","ASSESSMENT_DATE":"{ASSESSMENT_DATE}","ASSESSMENT_AMOUNT":"{ASSESSMENT_AMOUNT}","ASSESSMENT_STATUS":"{ASSESSMENT_STATUS}","NOTES":"{NOTES}"}'>Save assessment</button>
        <button type="button" data-route="api/ClaimProcessing/SaveClaimSubBenefitsAssessments" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{a}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","BENEFIT_CODE":"{BENEFIT_CODE}","ASSESSMENT_ID":"{ASSESSMENT_ID}"}'>Save sub-benefits</button>
        <button type="button" data-route="api/ClaimProcessing/GetGHBenefitLimit" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{a}","SubProductCode":"{SUB_PRODUCT_CODE}","ClaimNo":"{CLAIM_NO}","CLAIM_YEAR":"{CLAIM_YEAR}","PolicyNo":"{POLICY_NO}","InsuredId":"{INSURED_ID}","BENEFIT_CODE":"{BENEFIT_CODE}","IssueCount":"{ISSUE_COUNT}","EndorsmentNo":"{ENDORSEMENT_NO}","PlanCode":"{PLAN_CODE}"}' data-target="#limit">Benefit limit</button>
        <button type="button" data-clear>New</button>
        <table id="limit"></table>
        <table data-source="api/ClaimEntity/GetClaimAssessment" data-method="post" data-body='{"o":"{o}","a":"{a}","b":"{b}","p1":"{SUB_PRODUCT_CODE}","p2":"{CLAIM_NO}","p3":"{BENEFIT_CODE}","p4":"{CLAIM_YEAR}"}'></table>
        <table data-source="api/ClaimProcessing/GetClaimDistributionDetail" data-method="post" data-body='{"o":"{o}","p1":"{b}","p2":"{SUB_PRODUCT_CODE}","p3":"{POLICY_NO}","p4":"{ENDORSEMENT_NO}","p5":"{a}"}'></table>
        <table data-source="api/ClaimProcessing/GetLookUp" data-method="post" data-body='{"o":"{o}","a":"{a}","p1":"{b}","p2":"{SUB_PRODUCT_CODE}"}'></table>
    </div>
</asp:Content>
