<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnitReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.UnitReports.UnitReportParam" Title="Unit Reports" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Unit Reports</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Report <select name="ReportParam"><option value=""></option><option value="CU">Closing units</option><option value="CUP">Closing units by policy</option><option value="UI">Unit issuance</option><option value="UIP">Unit issuance by policy</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-Mon-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-Mon-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/UnitReports/UnitReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
