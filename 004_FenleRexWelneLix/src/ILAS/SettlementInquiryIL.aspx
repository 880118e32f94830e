<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SettlementInquiryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.SettlementInquiryIL" Title="Settlement Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Settlement Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>App Id / Sett no <input type="text" name="p2" value="13" /></label>
            <label>From Date <input type="text" name="p3" /></label>
            <label>To Date <input type="text" name="p4" /></label>
            <label>Doc No <input type="text" name="p5" /></label>
            <label>Sett no <input type="text" name="p6" /></label>
            <label>Is Voucher Date Selected <input type="text" name="p7" /></label>
        </fieldset>
        <button type="button" data-route="api/SettlementEntryIL/GetHeaderSavedData" data-target="#detail">Get Header Saved Data</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSettlement" data-target="#detail">Get Settlement</button>
        <button type="button" data-route="api/SettlementEntryIL/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/SettlementEntryIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
