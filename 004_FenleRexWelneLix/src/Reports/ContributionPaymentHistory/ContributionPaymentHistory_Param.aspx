<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ContributionPaymentHistory_Param.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ContributionPaymentHistory.ContributionPaymentHistoryParam" Title="Contribution Payment History" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Contribution Payment History</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Membership no <input type="text" name="MEMBERSHIP_NO" /></label>
            <label>Application <input type="text" name="APPLICATION_ID" /></label>
            <label>Main product code <input type="text" name="MAIN_PRODUCT_CODE" /></label>
            <label>Sub product code <input type="text" name="SUB_PRODUCT_CODE" /></label>
            <label>Takaful type <input type="text" name="TAKAFUL_TYPE" /></label>
            <label>Document type <input type="text" name="DOCUMENT_TYPE" value="P" /></label>
            <label>Record type <input type="text" name="RECORD_TYPE" value="O" /></label>
            <label>Document no <input type="text" name="DOCUMENT_NO" /></label>
            <label>Document year <input type="text" name="DOCUMENT_YEAR" /></label>
            <label>Issue count <input type="text" name="ISSUE_COUNT" value="1" /></label>
            <label>Endorsement no <input type="text" name="ENDORSEMENT_NO" value="0" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ContributionPaymentHistory/ContributionPaymentHistory.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
