<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="RI_ReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.Retakaful_RI_Report.RI_ReportParam" Title="Retakaful RI Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Retakaful RI Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Date from <input type="text" name="ddlDateFrom" placeholder="dd-MM-yyyy" /></label>
            <label>Date to <input type="text" name="ddlDateTo" placeholder="dd-MM-yyyy" /></label>
            <label>Policy reference key (0 for all) <input type="text" name="ddlPolicies" value="0" /></label>
        </fieldset>
        <button type="button" data-open="Reports/Retakaful_RI_Report/RI_Report.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
