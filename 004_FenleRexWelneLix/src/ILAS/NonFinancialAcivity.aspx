<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="NonFinancialAcivity.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.NonFinancialAcivity" Title="Non-Financial Activity" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Non-Financial Activity</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Module code <input type="text" name="MODULE_CODE" /></label>
            <label>Ref no <input type="text" name="REF_NO" /></label>
            <label>Doc type <input type="text" name="DOC_TYPE" /></label>
            <label>Is Alteration <select name="IsAlteration"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>New Doc No <input type="text" name="NewDocNo" /></label>
            <label>New Endorsement No <input type="number" step="any" name="NewEndorsementNo" /></label>
            <label>New Record Type <input type="text" name="NewRecordType" /></label>
            <label>Cover type <input type="text" name="COVER_TYPE" /></label>
            <input type="hidden" name="APPLICATION_ID" value="13" />
            <label>p2 <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p6 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
            <label>p8 <input type="text" name="p8" /></label>
            <label>p9 <input type="text" name="p9" /></label>
            <label>p10 <input type="text" name="p10" /></label>
            <label>p11 <input type="text" name="p11" /></label>
            <label>p12 <input type="text" name="p12" /></label>
            <label>p1 <input type="text" name="p1" /></label>
        </fieldset>
        <button type="button" data-route="api/ProposalEntry/CreateAlteration">Create Alteration</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedAlterationNotes" data-target="#detail">Get Saved Alteration Notes</button>
        <button type="button" data-route="api/AlterationType/GetAlterationMappedUser?o={o}&a={a}&p1={p1}" data-method="get">Get Alteration Mapped User</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntry/GetPostedPoliciesIL" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
