<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnitNAVAdjustmentEntryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.UnitNAVAdjustmentEntryIL" Title="Unit NAV Adjustment Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Unit NAV Adjustment Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id / key <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>App Id / Process id / Reference Process Id <input type="text" name="p2" value="13" /></label>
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
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Process id <input type="number" step="any" name="PROCESS_ID" /></label>
            <label>Niv adjustment amount regular <input type="number" step="any" name="NIV_ADJUSTMENT_AMOUNT_REGULAR" /></label>
            <label>Niv adjustment amount adhoc <input type="number" step="any" name="NIV_ADJUSTMENT_AMOUNT_ADHOC" /></label>
            <label>Niv adjustment units regular <input type="number" step="any" name="NIV_ADJUSTMENT_UNITS_REGULAR" /></label>
            <label>Niv adjustment units adhoc <input type="number" step="any" name="NIV_ADJUSTMENT_UNITS_ADHOC" /></label>
            <label>Pmd ref no <input type="text" name="PMD_REF_NO" /></label>
            <label>Pmd ref no key <input type="text" name="PMD_REF_NO_KEY" /></label>
            <label>Request date <input type="text" name="REQUEST_DATE" /></label>
            <label>Process date <input type="text" name="PROCESS_DATE" /></label>
            <label>Lock flag <input type="text" name="LOCK_FLAG" /></label>
            <label>Post flag <input type="text" name="POST_FLAG" /></label>
            <label>Cancel flag <input type="text" name="CANCEL_FLAG" /></label>
            <label>Adjustment type <input type="text" name="ADJUSTMENT_TYPE" /></label>
            <label>Process comments <input type="text" name="PROCESS_COMMENTS" /></label>
            <label>Get Where Cond <input type="text" name="GetWhereCond" /></label>
        </fieldset>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/CheckLockFlag" data-target="#detail">Check Lock Flag</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/GetHeaderSavedData" data-target="#detail">Get Header Saved Data</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/GetSavedUnitNAVAdjustments" data-target="#detail">Get Saved Unit NAVAdjustments</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/UnLockUnitNAVAdjustment">Un Lock Unit NAVAdjustment</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/CancelUnitNAVAdjustment">Cancel Unit NAVAdjustment</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/ClearUnitNAVAdjustment">Clear Unit NAVAdjustment</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/UnPostUnitNAVAdjustment">Un Post Unit NAVAdjustment</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/UnitNAVAdjustmentEntryIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
