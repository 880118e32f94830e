<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PremiumRegisterParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PremiumRegister.PremiumRegisterParams" Title="Premium Register" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Premium Register</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="ToDate" placeholder="dd-MMM-yyyy" /></label>
            <label>Policy <input type="text" name="policies" /></label>
            <label>Participant (client code) <input type="text" name="Participant" /></label>
            <label>Agent <select name="Agent"><option value="ALL">All</option><option value="AGS">Agent-wise summary</option><option value="ALS">Policy-wise summary</option></select></label>
        </fieldset>
        <button type="button" data-route="api/Reports/GetPremiumRegisterReport" data-target="#report">Show report</button>
        <table id="report" class="table table-bordered"></table>
    </div>
</asp:Content>
