<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ListofCMContributionWiseParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ListofCMContributionWise.ListofCMContributionWiseParam" Title="List of Covered Members Contribution Wise" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">List of Covered Members Contribution Wise</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Master reference no <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Endorsement no (All for every one) <input type="text" name="EndorsementNo" value="All" /></label>
            <label>Branch code (0 for all) <input type="text" name="Branch" value="0" /></label>
            <label>Branch name <input type="text" name="BranchName" /></label>
            <label>Item no (0 for all) <input type="text" name="ItemNo" value="0" /></label>
            <label>Posted from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Posted to <input type="text" name="DateTo" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ListofCMContributionWise/ListofCMContributionWise.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
