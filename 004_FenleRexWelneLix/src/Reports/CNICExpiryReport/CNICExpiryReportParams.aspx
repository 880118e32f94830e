<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CNICExpiryReportParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.CNICExpiryReport.CNICExpiryReportParams" Title="CNIC Expiry Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">CNIC Expiry Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Expiry date from <input type="text" name="ddlDateFrom" placeholder="'dd-Mon-yyyy'" /></label>
            <label>Expiry date to <input type="text" name="ddlDateTo" placeholder="'dd-Mon-yyyy'" /></label>
        </fieldset>
        <button type="button" data-open="Reports/CNICExpiryReport/CNICExpiry.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
