<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="GroupLifeDisabilityClaimsExpForClientParamsPage.aspx.cs" Inherits="FenleRex.WelneLix.Reports.GroupLifeDisabilityClaimsExpForClient.GroupLifeDisabilityClaimsExpForClientParams" Title="Group Life Disability Claims Experience" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Group Life Disability Claims Experience</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Application <input type="text" name="AppId" value="30" /></label>
            <label>Policy no <input type="text" name="MasterRef" /></label>
            <label>Participant code <input type="text" name="ParticipantName" /></label>
            <label>Issue count <input type="text" name="IC" placeholder="empty for all" /></label>
            <label>Branch (business unit) <input type="text" name="Branch" value="All" /></label>
            <label>Claim reference no <input type="text" name="CLAIMREFERENCENO" value="ALL" /></label>
            <label>Claim status <select name="ClaimStatus"><option>ALL</option><option value="A">Approved</option><option value="P">Pending</option><option value="C">Cancelled</option><option value="CD">Committee Decision</option><option value="D">Declined</option><option value="RI">Investigate</option><option value="RO">Reopen</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Search on basis of <input type="text" name="SearchOnBasisOf" /></label>
        </fieldset>
        <button type="button" data-open="Reports/GroupLifeDisabilityClaimsExpForClient/GroupLifeDisabilityClaimsExpForClient.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
