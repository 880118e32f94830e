<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimRegisterReportParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ClaimRegister.ClaimRegisterReportParams" Title="Claim Register" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Register</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="AppId" value="<%: Session["APP_ID"] %>" />
            <label>Policy no <input type="text" name="PolicyNo" /></label>
            <label>Claim reference no <input type="text" name="ClaimNo" /></label>
            <label>Claim status <input type="text" name="ClaimStatus" value="ALL" /></label>
            <label>Search on basis of <select name="SearchOnBasisOf">
                <option value="">All</option>
                <option value="REPORTING_DATE">Reporting date</option>
                <option value="EVENT_DATE">Event date</option>
                <option value="ISSUE_DATE">Issue date</option>
            </select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/MM/yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd/MM/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ClaimRegister/ClaimRegisterRe.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
