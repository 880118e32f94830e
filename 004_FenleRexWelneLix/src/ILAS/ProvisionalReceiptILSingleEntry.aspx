<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ProvisionalReceiptILSingleEntry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ProvisionalReceiptILSingleEntry" Title="Provisional Receipt Single Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Provisional Receipt Single Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id / Branch code / Date From <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Policy No From / Receipt no / Subledger Account Code / Bank code / Date To <input type="text" name="p2" /></label>
            <label>Policy No To / Pr month / Receipt no <input type="text" name="p3" /></label>
            <label>Partner Id / Pr year / Pr month <input type="text" name="p4" /></label>
            <label>Account Code / Pr year <input type="text" name="p5" /></label>
            <label>Client Code / From Date <input type="text" name="p6" /></label>
            <label>Channel Id / To Date <input type="text" name="p7" /></label>
            <label>Date From <input type="text" name="p8" /></label>
            <label>Date To <input type="text" name="p9" /></label>
            <label>Clear Tag <input type="text" name="p10" /></label>
            <label>Fiscal Year <input type="text" name="p11" /></label>
            <label>Cnic <input type="text" name="p12" /></label>
            <label>Phone No <input type="text" name="p13" /></label>
            <label>Mont Batch No <input type="text" name="p14" /></label>
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" value="13" />
            <label>Receipt no <input type="number" step="any" name="RECEIPT_NO" /></label>
            <label>Pr year <input type="text" name="PR_YEAR" /></label>
            <label>Pr month <input type="text" name="PR_MONTH" /></label>
            <label>Get Where Cond <input type="text" name="GetWhereCond" /></label>
            <label>s <input type="text" name="s" /></label>
            <label>e <input type="text" name="e" /></label>
            <label>e2 <input type="text" name="e2" /></label>
            <label>Clearence date <input type="text" name="CLEARENCE_DATE" /></label>
            <label>Voucher type <input type="text" name="VOUCHER_TYPE" /></label>
            <label>Status <input type="text" name="STATUS" /></label>
            <label>Reason <input type="text" name="REASON" /></label>
            <label>Comments <input type="text" name="COMMENTS" /></label>
        </fieldset>
        <button type="button" data-route="api/ProvisionalReceiptIL/UpdateProvisonalReceiptDetail">Update Provisonal Receipt Detail</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/SaveProvisonalReceiptDetail">Save Provisonal Receipt Detail</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetILPolicy" data-target="#detail">Get ILPolicy</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetILPolicyForPR" data-target="#detail">Get ILPolicy For PR</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetSavedHeaderData" data-target="#detail">Get Saved Header Data</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetLookUpForEntry" data-target="#detail">Get Look Up For Entry</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetSavedDetailData" data-target="#detail">Get Saved Detail Data</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetSavedData?o={o}&p1={p1}" data-method="get">Get Saved Data</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/DeleteFromProvisionalReceiptDetail">Delete From Provisional Receipt Detail</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/ClearReceipt">Clear Receipt</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/UnLockedPrvisionalReceipt">Un Locked Prvisional Receipt</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/CancelReceipt">Cancel Receipt</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetRegulerandAdhocAmount" data-target="#detail">Get Regulerand Adhoc Amount</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetTotalAmount" data-target="#detail">Get Total Amount</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetBankAccount" data-target="#detail">Get Bank Account</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetReceiptNo" data-target="#detail">Get Receipt No</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetSubledgerTypes" data-target="#detail">Get Subledger Types</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetDataFromProvisionalDetail" data-target="#detail">Get Data From Provisional Detail</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetBulkPRLog" data-target="#detail">Get Bulk PRLog</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProvisionalReceiptIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
