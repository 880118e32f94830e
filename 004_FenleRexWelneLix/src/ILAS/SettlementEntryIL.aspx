<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SettlementEntryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.SettlementEntryIL" Title="Settlement Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Settlement Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id / Logged User Id / Sett Contribution Type <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>App Id / Sett no <input type="text" name="p2" value="13" /></label>
            <label>From Date / Advice key <input type="text" name="p3" /></label>
            <label>To Date <input type="text" name="p4" /></label>
            <label>Doc No <input type="text" name="p5" /></label>
            <label>Sett no <input type="text" name="p6" /></label>
            <label>Is Voucher Date Selected <input type="text" name="p7" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Sett no <input type="number" step="any" name="SETT_NO" /></label>
            <label>p8 <input type="text" name="p8" /></label>
            <label>p9 <input type="text" name="p9" /></label>
            <label>p10 <input type="text" name="p10" /></label>
            <label>p11 <input type="text" name="p11" /></label>
            <label>p12 <input type="text" name="p12" /></label>
            <label>Sett type <input type="number" step="any" name="SETT_TYPE" /></label>
            <label>Sett category <input type="number" step="any" name="SETT_CATEGORY" /></label>
            <label>Sett amount <input type="number" step="any" name="SETT_AMOUNT" /></label>
            <label>Net settlement amount <input type="number" step="any" name="NET_SETTLEMENT_AMOUNT" /></label>
            <label>Pmd ref no <input type="text" name="PMD_REF_NO" /></label>
            <label>Pmd ref no key <input type="text" name="PMD_REF_NO_KEY" /></label>
            <label>Request date <input type="text" name="REQUEST_DATE" /></label>
            <label>Request date zakat <input type="text" name="REQUEST_DATE_ZAKAT" /></label>
            <label>Sett date <input type="text" name="SETT_DATE" /></label>
            <label>Sett date zakat <input type="text" name="SETT_DATE_ZAKAT" /></label>
            <label>Regular amount <input type="number" step="any" name="REGULAR_AMOUNT" /></label>
            <label>Topup amount <input type="number" step="any" name="TOPUP_AMOUNT" /></label>
            <label>Sett category code zakat <input type="number" step="any" name="SETT_CATEGORY_CODE_ZAKAT" /></label>
            <label>Regular amount zakat <input type="number" step="any" name="REGULAR_AMOUNT_ZAKAT" /></label>
            <label>Topup amount zakat <input type="number" step="any" name="TOPUP_AMOUNT_ZAKAT" /></label>
            <label>Zakat charges <input type="number" step="any" name="ZAKAT_CHARGES" /></label>
            <label>Process tag zakat <input type="text" name="PROCESS_TAG_ZAKAT" /></label>
            <label>Doc Cash Value Regular <input type="number" step="any" name="DocCashValueRegular" /></label>
            <label>Doc Available Units Regular <input type="number" step="any" name="DocAvailableUnitsRegular" /></label>
            <label>Doc Cash Value Adhoc <input type="number" step="any" name="DocCashValueAdhoc" /></label>
            <label>Doc Cash Value Adhoc Current <input type="number" step="any" name="DocCashValueAdhocCurrent" /></label>
            <label>Doc Available Units Adhoc <input type="number" step="any" name="DocAvailableUnitsAdhoc" /></label>
            <label>Is Full Surrender Regular <select name="IsFullSurrenderRegular"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Partial Surrender Regular <select name="IsPartialSurrenderRegular"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Partial Surrender Adhoc <select name="IsPartialSurrenderAdhoc"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Partial Surrender Adhoc To PMDSuspense <select name="IsPartialSurrenderAdhocToPMDSuspense"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Regular PMDSuspense <select name="IsRegularPMDSuspense"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Adhoc PMDSuspense <select name="IsAdhocPMDSuspense"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Regular Proposal Suspense <select name="IsRegularProposalSuspense"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Adhoc Proposal Suspense <select name="IsAdhocProposalSuspense"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Regular Full Surrender Exists <select name="IsRegularFullSurrenderExists"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Adhoc Full Surrender Exists <select name="IsAdhocFullSurrenderExists"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Valid Document For Settlement <select name="IsValidDocumentForSettlement"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Settlement Date <input type="text" name="p14" /></label>
            <label>Is Full Surrender With Lapse <select name="IsFullSurrenderWithLapse"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Is Sett Type Suspense <select name="IsSettTypeSuspense"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Get Where Cond <input type="text" name="GetWhereCond" /></label>
            <label>Sett payable to zakat <input type="number" step="any" name="SETT_PAYABLE_TO_ZAKAT" /></label>
            <label>Payer code zakat <input type="number" step="any" name="PAYER_CODE_ZAKAT" /></label>
            <label>Payment type zakat <input type="text" name="PAYMENT_TYPE_ZAKAT" /></label>
            <label>Bank name zakat <input type="text" name="BANK_NAME_ZAKAT" /></label>
            <label>Bank branch zakat <input type="text" name="BANK_BRANCH_ZAKAT" /></label>
            <label>Bank account zakat <input type="text" name="BANK_ACCOUNT_ZAKAT" /></label>
            <label>Zakat excemption zakat <input type="text" name="ZAKAT_EXCEMPTION_ZAKAT" /></label>
            <label>Attachment zakat exempt zakat <input type="text" name="ATTACHMENT_ZAKAT_EXEMPT_ZAKAT" /></label>
            <label>File <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/SettlementEntryIL/UnLockSettlement">Un Lock Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/UnLockZakatRefund">Un Lock Zakat Refund</button>
        <button type="button" data-route="api/SettlementEntryIL/LockSettlement">Lock Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/GetHeaderSavedData" data-target="#detail">Get Header Saved Data</button>
        <button type="button" data-route="api/SettlementEntryIL/CheckLockFlag" data-target="#detail">Check Lock Flag</button>
        <button type="button" data-route="api/SettlementEntryIL/GetPaymentInfo" data-target="#detail">Get Payment Info</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSurrenderProcessingFeeData" data-target="#detail">Get Surrender Processing Fee Data</button>
        <button type="button" data-route="api/SettlementEntryIL/GetDocClientAndPayer" data-target="#detail">Get Doc Client And Payer</button>
        <button type="button" data-route="api/SettlementEntryIL/ValidateSettlement">Validate Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/SettlementEntryIL/ClearSettlement">Clear Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSettlement" data-target="#detail">Get Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/CancelSettlement">Cancel Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/UnPostSettlement">Un Post Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSettlementType" data-target="#detail">Get Settlement Type</button>
        <button type="button" data-route="api/SettlementEntryIL/GetZakatRefund" data-target="#detail">Get Zakat Refund</button>
        <button type="button" data-route="api/SettlementEntryIL/LockZakatRefund">Lock Zakat Refund</button>
        <button type="button" data-route="api/SettlementEntryIL/SaveZakatRefund">Save Zakat Refund</button>
        <button type="button" data-route="api/SettlementEntryIL/PostZakatRefund">Post Zakat Refund</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/SettlementEntryIL/GetZakatRefundDays" data-target="#detail">Get Zakat Refund Days</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSurrenderChargesRate" data-target="#detail">Get Surrender Charges Rate</button>
        <button type="button" data-route="api/SettlementEntryIL/GetLapseChargesRate" data-target="#detail">Get Lapse Charges Rate</button>
        <button type="button" data-route="api/SettlementEntryIL/GetPostedPolicies" data-target="#detail">Get Posted Policies</button>
        <button type="button" data-route="api/SettlementEntryIL/ZakatRefund/ZakatExcemptionAttachment/Save">Save</button>
        <button type="button" data-route="api/SettlementEntryIL/ZakatRefund/ZakatExcemptionAttachment/Download?p1={p1}&p2={p2}&p3={p3}&p4={p4}" data-method="get">Download</button>
        <button type="button" data-route="api/SettlementEntryIL/SaveAttachment">Save Attachment</button>
        <button type="button" data-route="api/SettlementEntryIL/DownloadAttachment?p1={p1}&p2={p2}&p3={p3}&p4={p4}" data-method="get">Download Attachment</button>
        <button type="button" data-route="api/SettlementEntryIL/ZakatExcemptionAttachment/Save">Save</button>
        <button type="button" data-route="api/SettlementEntryIL/ZakatExcemptionAttachment/Download?p1={p1}&p2={p2}&p3={p3}&p4={p4}" data-method="get">Download</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/SettlementEntryIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
