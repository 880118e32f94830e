<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="POSDataExtract.aspx.cs" Inherits="FenleRex.WelneLix.Reports.DataExtract.POSDataExtract" Title="POS Data Extract" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">POS Data Extract</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Partner (0 for all) <input type="number" name="PartnerId" value="0" /></label>
            <label>Date of <select name="DateType"><option value="PROPOSAL_DATE">Proposal date</option><option value="SUBMIT_DATE">Submit date</option><option value="ISSUE_DATE">Issue date</option><option value="COMM_DATE">Commencement date</option></select></label>
            <label>Status <select name="StatusType"><option value="A">All not converted</option><option value="Y">Policies</option><option value="N">Proposals</option></select></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-route="api/Reports/GetPOSDataExtract" data-target="#extract">POS data extract</button>
        <button type="button" data-route="api/Reports/GetPOSBankDataExtract" data-target="#extract">POS bank data extract</button>
        <button type="button" data-route="api/Reports/GetPOSDataDumpExtract" data-target="#extract">POS data dump</button>
        <table id="extract"></table>
    </div>
</asp:Content>
