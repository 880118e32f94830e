<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DuplicatePMDEntryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.DuplicatePMDEntryIL" Title="Duplicate PMD Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Duplicate PMD Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Process id <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p5 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
            <label>p8 <input type="text" name="p8" /></label>
            <label>p9 <input type="text" name="p9" /></label>
            <label>p10 <input type="text" name="p10" /></label>
            <label>p11 <input type="text" name="p11" /></label>
            <label>p12 <input type="text" name="p12" /></label>
            <label>Get Where Cond <input type="text" name="GetWhereCond" /></label>
            <label>Sett amount <input type="number" step="any" name="SETT_AMOUNT" /></label>
            <label>Charges to <input type="text" name="CHARGES_TO" /></label>
            <label>File Name <input type="text" name="FileName" /></label>
            <label>refno <input type="text" name="refno" /></label>
            <label>Document No <input type="text" name="DocumentNo" /></label>
            <label>Record Type <input type="text" name="RecordType" /></label>
            <label>Doc Type <input type="text" name="DocType" /></label>
            <label>Reference Key <input type="text" name="ReferenceKey" /></label>
            <label>Doc No <input type="text" name="DocNo" /></label>
        </fieldset>
        <button type="button" data-route="api/DuplicatePMDIL/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/DuplicatePMDIL/GetHeaderSavedData" data-target="#detail">Get Header Saved Data</button>
        <button type="button" data-route="api/DuplicatePMDIL/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/DuplicatePMDIL/ClearDuplicatePMD">Clear Duplicate PMD</button>
        <button type="button" data-route="api/DuplicatePMDIL/UnLockDuplicatePMD">Un Lock Duplicate PMD</button>
        <button type="button" data-route="api/DuplicatePMDIL/CancelDuplicatePMD">Cancel Duplicate PMD</button>
        <button type="button" data-route="api/DuplicatePMDIL/CheckLockFlag" data-target="#detail">Check Lock Flag</button>
        <button type="button" data-route="api/DuplicatePMDIL/DownloadDocClientAttachment?FileName={FileName}&refno={refno}" data-method="get">Download Doc Client Attachment</button>
        <button type="button" data-route="api/DuplicatePMDIL/GetSavedNotes" data-target="#detail">Get Saved Notes</button>
        <button type="button" data-route="api/DuplicatePMDIL/SentReportBundle">Sent Report Bundle</button>
        <button type="button" data-route="api/DuplicatePMDIL/DownloadBundle">Download Bundle</button>
        <button type="button" data-route="api/DuplicatePMDIL/DownloadBundleForDuplicatePMD">Download Bundle For Duplicate PMD</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DuplicatePMDIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
