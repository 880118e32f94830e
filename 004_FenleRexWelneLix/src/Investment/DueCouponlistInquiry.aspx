<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DueCouponlistInquiry.aspx.cs" Inherits="FenleRex.WelneLix.Investment.DueCouponlistInquiry" Title="Due Coupon List Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Due Coupon List Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="<%: Session["APP_ID"] %>" />
            <label>Due from (dd-Mon-yyyy) <input type="text" name="p1" /></label>
            <label>Due to (dd-Mon-yyyy) <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/INVCommonController/GetTFCPaymentLookUp" data-target="#list">Inquire</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-columns="TRANSACTION_NO,INSTALL_NO,FROM_DATE,DUE_DATE,TOTAL_AMOUNT,PRINCIPAL_REDEMPTION,RATE,INTEREST_MARKUP,WITHHOLDING_TAX,GROSS_PREMIUM,ZAKAT,POSTED"></table>
    </div>
</asp:Content>
