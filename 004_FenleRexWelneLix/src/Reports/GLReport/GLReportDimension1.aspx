<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="GLReportDimension1.aspx.cs" Inherits="FenleRex.WelneLix.Reports.GLReport.GLReportDimension1" Title="GL Report with Dimensions" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">GL Report with Dimensions</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="p2" value="8" /></label>
            <input type="hidden" name="p17" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="ResulSet" data-answer="query" />
            <input type="hidden" name="TableName" value="GLReportWithDimensions" />
            <input type="hidden" name="OrgName" value="<%: Session["ORG_DESC"] %>" />
            <input type="hidden" name="ReportName" value="~/Reports/GLReportWithDimensions.rdlc" />
            <label>Fiscal year <input type="text" name="p1" /></label>
            <label>Date from <input type="text" name="p3" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="p4" placeholder="dd-MMM-yyyy" /></label>
            <label>Sub-ledger code <input type="text" name="p5" /></label>
            <label>Voucher status <input type="text" name="p6" /></label>
            <label>Claim no <input type="text" name="p7" /></label>
            <label>Policy year <input type="text" name="p8" /></label>
            <label>Policy no <input type="text" name="p9" /></label>
            <label>Endorsement no <input type="text" name="p10" /></label>
            <label>Business unit <input type="text" name="p11" /></label>
            <label>Line of business <input type="text" name="p12" /></label>
            <label>Location <input type="text" name="p13" /></label>
            <label>Employee <input type="text" name="p14" /></label>
            <label>Channel <input type="text" name="p15" /></label>
            <label>Agent <input type="text" name="p16" /></label>
            <label>Sub-ledger break-up <input type="text" name="p18" /></label>
            <label>Cost centre from <input type="text" name="p19" /></label>
            <label>Cost centre to <input type="text" name="p20" /></label>
            <label>Account code from <input type="text" name="p21" /></label>
            <label>Account code to <input type="text" name="p22" /></label>
        </fieldset>
        <button type="button" data-route="api/Reports/GetGLReportWithDimension">Run report</button>
        <button type="button" data-open="Reports/GLReportWithDimensionsViewer.aspx" data-method="post">Print</button>
    </div>
</asp:Content>
