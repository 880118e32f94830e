<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILProposalViewer.aspx.cs" Inherits="FenleRex.WelneLix.DocIssuance.ILProposalViewer" Title="Proposal Viewer" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Proposal Viewer</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code <input type="text" name="p2" /></label>
            <label>App Id <input type="text" name="p3" value="13" /></label>
            <label>Takaful Type <input type="text" name="p4" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" value="0" /></label>
            <label>Partner Id <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Pr date <input type="text" name="PR_DATE" /></label>
            <label>Pr amount <input type="number" step="any" name="PR_AMOUNT" /></label>
            <label>Total contribution modal <input type="number" step="any" name="TOTAL_CONTRIBUTION_MODAL" /></label>
            <label>Creation date <input type="text" name="CREATION_DATE" /></label>
        </fieldset>
        <button type="button" data-route="api/ProposalEntryViewer/UpdatePrDetails">Update Pr Details</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntryViewer/GetLookUp" data-method="post"></table>
    </div>
</asp:Content>
