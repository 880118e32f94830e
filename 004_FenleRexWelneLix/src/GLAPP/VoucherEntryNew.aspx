<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="VoucherEntryNew.aspx.cs" Inherits="FenleRex.WelneLix.GLAPP.VoucherEntryNew" Title="Voucher Entry (New)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Voucher Entry (New)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="8" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Voucher type <select name="VOUCHER_TYPE" data-source="api/CommonParamsGL/GetVoucherType" data-method="post" data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Fiscal year <input type="number" name="FISCAL_YEAR" /></label>
            <label>Voucher no (given on save) <input type="text" name="VOUCHER_NO" /></label>
            <label>Voucher date (dd/mm/yyyy) <input type="text" name="VOUCHER_DATE" /></label>
            <label>Description <input type="text" name="VOUCHER_DESCRIPTION" /></label>
            <label>Amount <input type="number" name="VOUCHER_AMOUNT" /></label>
            <input type="hidden" name="p1" data-template="{VOUCHER_TYPE}" />
            <input type="hidden" name="p2" data-template="{FISCAL_YEAR}" />
            <input type="hidden" name="p3" data-template="{VOUCHER_NO}" />
        </fieldset>
        <button type="button" data-route="api/GLApp/SaveHeader">Save header</button>
        <button type="button" data-route="api/GLApp/UpdateVoucherHeader">Update header</button>
        <button type="button" data-route="api/VoucherEntry/VerifySumDebitAndCredit">Check balance</button>
        <button type="button" data-route="api/GLApp/DeleteeVoucherHeader">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/VoucherEntry/LoadVoucherDetail" data-method="post"></table>
    </div>
    <div data-screen>
        <h4>Voucher lines</h4>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Voucher type <input type="text" name="VOUCHER_TYPE" /></label>
            <label>Fiscal year <input type="number" name="FISCAL_YEAR" /></label>
            <label>Voucher no <input type="text" name="VOUCHER_NO" /></label>
            <label>Line no <input type="number" name="DETAIL_SR_NO" /></label>
            <label>Account (COA code) <input type="text" name="COA_CODE" /></label>
            <label>Cost centre <input type="text" name="COST_CENTER_CODE" /></label>
            <label>Narration <input type="text" name="ROW_DESCRIPTION" /></label>
            <label>Debit <input type="number" name="DEBIT_BASE_CURR" /></label>
            <label>Credit <input type="number" name="CREDIT_BASE_CURR" /></label>
            <label>Currency <input type="text" name="CURRENCY_CODE" /></label>
            <label>Exchange rate <input type="number" name="EXCHANGE_RATE" /></label>
            <label>Sub-ledger type <input type="text" name="SL_TYPE" /></label>
            <label>Sub-ledger code <input type="text" name="SL_CODE" /></label>
            <input type="hidden" name="p1" data-template="{VOUCHER_TYPE}" />
            <input type="hidden" name="p2" data-template="{FISCAL_YEAR}" />
            <input type="hidden" name="p3" data-template="{VOUCHER_NO}" />
        </fieldset>
        <button type="button" data-route="api/VoucherEntry/AddVoucherDetail">Add line</button>
        <button type="button" data-route="api/VoucherEntry/DeleteVoucherDetail">Delete line</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/VoucherEntry/LoadVoucherDetail" data-method="post"></table>
    </div>
</asp:Content>
