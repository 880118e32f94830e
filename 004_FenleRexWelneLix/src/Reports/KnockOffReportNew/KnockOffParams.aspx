<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="KnockOffParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.KnockOffReportNew.KnockOffParams" Title="Knock Off Reports" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Knock Off Reports</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Report <select name="ReportParam"><option value="RR">Receipt report</option><option value="KR">Knock off report</option><option value="OS">Outstanding advice with ageing</option><option value="CI">Cheque issuance</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/mm/yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd/mm/yyyy" /></label>
            <label>As of date <input type="text" name="AsDate" placeholder="dd/mm/yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/KnockOffReportNew/KnockOffReportViewer.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
