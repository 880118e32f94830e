<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Shariah.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ShariahAuditReporthistory.Shariah" Title="Shariah Audit Report History" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Shariah Audit Report History</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Verified from <input type="text" name="FD" placeholder="yyyy-MM-dd" /></label>
            <label>Verified to <input type="text" name="TD" placeholder="yyyy-MM-dd" /></label>
        </fieldset>
        <button type="button" data-open="Reports/Shariah_Audit_Report_history/Shariah_Audit_Report_history.aspx">Show report</button>
    </div>
</asp:Content>
