<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILDigitalConsultFormMail.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ILDigitalConsultFormMail" Title="Digital Consent Form Mail" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Digital Consent Form Mail</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Bulk Pos Id <input type="number" step="any" name="BulkPosId" /></label>
            <label>Process Date <input type="text" name="ProcessDate" /></label>
            <label>Process Remarks <input type="text" name="ProcessRemarks" /></label>
            <label>Main Product Code <input type="number" step="any" name="MainProductCode" /></label>
            <label>Sub Product Code <input type="number" step="any" name="SubProductCode" /></label>
            <label>Application Id <input type="text" name="ApplicationId" /></label>
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Master Ref No <input type="text" name="MasterRefNo" /></label>
        </fieldset>
        <button type="button" data-route="api/ILDigitalConsultFormMail/GetBulkPOSProposal" data-target="#detail">Get Bulk POSProposal</button>
        <button type="button" data-route="api/ILDigitalConsultFormMail/SentProposalMail">Sent Proposal Mail</button>
        <button type="button" data-route="api/ILDigitalConsultFormMail/SentBulkPosMail">Sent Bulk Pos Mail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILDigitalConsultFormMail/GetILProposal" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
