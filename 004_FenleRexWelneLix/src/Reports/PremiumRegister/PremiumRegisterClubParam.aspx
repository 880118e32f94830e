<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PremiumRegisterClubParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PremiumRegister.PremiumRegisterClubParam" Title="Premium Register (Club)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Premium Register (Club)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Policy <input type="text" name="Policy" /></label>
            <label>Participant (client code) <input type="text" name="Participant" /></label>
            <label>Agent <input type="text" name="Agent" value="ALL" /></label>
            <label>Report type <input type="text" name="ReportType" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PremiumRegister/BillRegisterViewer.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
