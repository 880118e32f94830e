<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PayConSettlementReportParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PayConSettlementReport.PayConSettlementReportParams" Title="Payment Continuation Settlement Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Payment Continuation Settlement Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Claim reference no <input type="text" name="CLAIMREFERENCENO" value="ALL" /></label>
            <label>Policy no <input type="text" name="PolicyNo" value="ALL" /></label>
            <label>Search on basis of <select name="SearchOnBasisOf"><option value="SETTLEMENT_DATE">Settlement date</option><option value="POST_DATE">Post date</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PayConSettlementReport/PayConSettlementReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
