<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BulkDocPosting.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.BulkDocPosting" Title="Bulk Document Posting" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bulk Document Posting</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date <input type="text" name="p1" /></label>
            <label>To Date <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
            <label>Module code <input type="text" name="MODULE_CODE" /></label>
        </fieldset>
        <button type="button" data-route="api/ProposalEntry/BulkPostingPolicy">Bulk Posting Policy</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntry/GetBulkPostingDocuments" data-method="post"></table>
    </div>
</asp:Content>
