<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="IL_PeriodicScreeningParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.IL_PeriodicScreening.IL_PeriodicScreeningParam" Title="Periodic Screening" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Periodic Screening</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Issue date from <input type="text" name="ddlDateFrom" placeholder="dd-mm-yyyy" /></label>
            <label>Issue date to <input type="text" name="ddlDateTo" placeholder="dd-mm-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/IL_PeriodicScreening/IL_PeriodicScreeningReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
