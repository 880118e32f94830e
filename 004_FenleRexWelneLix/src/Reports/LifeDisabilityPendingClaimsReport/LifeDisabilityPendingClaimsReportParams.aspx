<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LifeDisabilityPendingClaimsReport.aspx.cs" Inherits="FenleRex.WelneLix.Reports.LifeDisabilityPendingClaimsReport.LifeDisabilityPendingClaimsReportParams" Title="Life and Disability Pending Claims Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Life and Disability Pending Claims Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/LifeDisabilityPendingClaimsReport/LifeDisabilityPendingClaimsReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
