<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="KnockOff.aspx.cs" Inherits="FenleRex.WelneLix.GLAPP.KnockOff" Title="Knock Off Payment" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Knock Off Payment</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="8" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("KNOCKOFF_PAYMENTS_HEADER_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("KNOCKOFF_PAYMENTS_HEADER_T")) %>" />
            <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.GLApp.KnockOffPaymentService") %>" />
            <input type="hidden" name="snofield" value="KNOCKOFF_ID" />
            <input type="hidden" name="ExtraClause" data-template="where KNOCKOFF_ID={KNOCKOFF_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Knock-off id (given on save) <input type="number" name="KNOCKOFF_ID" data-column /></label>
            <label>Knock-off date <input type="date" name="KNOCKOFF_DATE" data-column /></label>
            <label>Voucher type <input type="text" name="VOUCHER_TYPE" data-column /></label>
            <label>Sub-ledger type <input type="text" name="SL_TYPE" data-column /></label>
            <label>Sub-ledger code <input type="text" name="SL_CODE" data-column /></label>
            <label>Bank account <input type="text" name="BANK_ACCOUNT_CODE" data-column /></label>
            <label>Instrument type <input type="text" name="INSTRUMENT_TYPE" data-column /></label>
            <label>Instrument no <input type="text" name="INSTRUMENT_NUMBER" data-column /></label>
            <label>Instrument date <input type="date" name="INSTRUMENT_DATE" data-column /></label>
            <label>Instrument amount <input type="number" name="INSTRUMENT_AMOUNT" data-column /></label>
            <label>Advices from <input type="date" name="FROM_DATE" data-column /></label>
            <label>Advices to <input type="date" name="TO_DATE" data-column /></label>
            <input type="hidden" name="LOCK_FLAG" data-column value="N" />
            <input type="hidden" name="POST_FLAG" data-column value="N" />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
    <div data-screen>
        <h4>Open advices</h4>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="p1" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="p2" value="8" />
            <label>From (dd/mm/yyyy) <input type="text" name="p3" /></label>
            <label>To (dd/mm/yyyy) <input type="text" name="p4" /></label>
            <label>Sub-ledger type <input type="text" name="p5" /></label>
            <label>Sub-ledger code <input type="text" name="p6" /></label>
            <label>Advice payment type <input type="text" name="p7" /></label>
        </fieldset>
        <button type="button" data-route="api/KnockOffPayment/GetAdviceData" data-target="#adv">Advices</button>
        <button type="button" data-route="api/KnockOffPayment/GetLookUp" data-target="#adv">Knock-offs</button>
        <button type="button" data-clear>New</button>
        <table id="adv"></table>
    </div>
</asp:Content>
