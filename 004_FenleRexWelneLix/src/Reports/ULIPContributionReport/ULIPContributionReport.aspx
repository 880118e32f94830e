<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ULIPContributionReport.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ULIPContributionReport.ULIPContributionParam" Title="ULIP Contribution Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">ULIP Contribution Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Report type <select name="ReportType"><option value="S">Summary</option><option value="D">All policies</option></select></label>
            <label>Date from <input type="text" name="ddlDateFrom" placeholder="dd-Mon-yyyy" /></label>
            <label>Date to <input type="text" name="ddlDateTo" placeholder="dd-Mon-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ULIPContributionReport/ULIPContribution.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
