<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CommissionParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.Commission.CommissionParams" Title="Commission Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Policy <select name="Policy"><option value="All">All</option><option value="New">New business</option><option value="Renew">Renewal</option></select></label>
            <label>Agent <input type="text" name="Agent" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/Commission/CommissionReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
