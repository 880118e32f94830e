<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimsInvestigationRegisterParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ClaimsInvestigationRegister.ClaimInvestigationRegisterReParams" Title="Claims Investigation Register" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claims Investigation Register</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Claim reference (ALL for every claim) <input type="text" name="CLAIMREFERENCENO" value="ALL" /></label>
            <label>Investigation status <select name="INVESTIGATOR_STATUSS"><option value="ALL">All</option><option value="S">Submitted</option><option value="NS">Non Submitted</option></select></label>
            <label>Investigator code (ALL for every investigator) <input type="text" name="InvestigatorCode" value="ALL" /></label>
            <label>Search on basis of <select name="SearchOnBasisOf"><option value="APPOINTMENT_DATE">Assigned date</option><option value="SUBMISSION_DATE">Target date</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ClaimsInvestigationRegister/ClaimsInvestigationRegisterRe.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
