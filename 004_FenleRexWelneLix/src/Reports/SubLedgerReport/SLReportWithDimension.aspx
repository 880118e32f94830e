<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SLReportWithDimension.aspx.cs" Inherits="FenleRex.WelneLix.Reports.SubLedgerReport.SLReportWithDimension" Title="Sub Ledger Report with Dimensions" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Sub Ledger Report with Dimensions</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="p17" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="p19" value="api/CommonParamsGL/GetSLReportWithDimension" />
            <input type="hidden" name="tn" value="SLReportWithDimension" />
            <input type="hidden" name="OrgName" value="" />
            <input type="hidden" name="ReportName" value="~/Reports/SubLedgerReport/SLReportWithDimension.rdlc" />
            <label>Application <input type="text" name="p2" value="8" /></label>
            <label>Fiscal year <input type="text" name="p1" /></label>
            <label>Date from <input type="text" name="p3" placeholder="dd/MM/yyyy" /></label>
            <label>Date to <input type="text" name="p4" placeholder="dd/MM/yyyy" /></label>
            <label>Sub-ledger type (0 for all) <input type="text" name="p7" value="0" /></label>
            <label>Sub-ledger code (0 for all) <input type="text" name="p5" value="0" /></label>
            <label>Voucher status <input type="text" name="p6" /></label>
            <label>Branch from <input type="text" name="p8" /></label>
            <label>Branch to <input type="text" name="p9" /></label>
            <label>Report parameters <input type="text" name="p18" placeholder="Name=Value|Name=Value" /></label>
            <label>Cost centre from <input type="text" name="p20" /></label>
            <label>Cost centre to <input type="text" name="p21" /></label>
            <label>Account code from <input type="text" name="p22" /></label>
            <label>Account code to <input type="text" name="p23" /></label>
        </fieldset>
        <button type="button" data-open="Reports/GLReportViewer.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
