<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="VoucherInquiry.aspx.cs" Inherits="FenleRex.WelneLix.GLAPP.VoucherInquiry" Title="Voucher Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Voucher Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="8" />
            <input type="hidden" name="p1" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="p2" value="8" />
            <label>Fiscal year <input type="number" name="p3" /></label>
            <label>Voucher type <input type="text" name="p4" /></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="p11" /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="p12" /></label>
            <label>Status <select name="p15"><option value=""></option><option value="D">Draft</option><option value="V">Verified</option><option value="A">Approved</option><option value="P">Posted</option></select></label>
            <label>Voucher no from <input type="text" name="p16" /></label>
            <label>Voucher no to <input type="text" name="p17" /></label>
        </fieldset>
        <button type="button" data-route="api/VoucherEntry/GetLookUp" data-target="#list">Search</button>
        <button type="button" data-clear>New</button>
        <table id="list"></table>
    </div>
</asp:Content>
