<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BussinessProgressReportParameter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BussinessProgressReport.BussinessProgressReportParameter" Title="Business Progress Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Business Progress Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Date from <input type="text" name="ddlDateFrom" placeholder="dd-MM-yyyy" /></label>
            <label>Date to <input type="text" name="ddlDateTo" placeholder="dd-MM-yyyy" /></label>
            <label>Partner (empty: all) <select name="PartnerId" data-source="api/ILAS/MonxMont/LoadPartners" data-method="post" data-body='{"o":"{OrgId}"}' data-value="PARTNER_ID" data-text="PARTNER_NAME"></select></label>
        </fieldset>
        <button type="button" data-open="Reports/BussinessProgressReport/BussinessProgressReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
