<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MaturityListInquiry.aspx.cs" Inherits="FenleRex.WelneLix.Investment.MaturityListInquiry" Title="Maturity List Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Maturity List Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="<%: Session["APP_ID"] %>" />
            <label>Maturity from (dd-Mon-yyyy) <input type="text" name="p1" /></label>
            <label>Maturity to (dd-Mon-yyyy) <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/INVCommonController/GetMaturityLookUp" data-target="#list">Inquire</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-columns="TRANSACTION_NO,COMPANY_CODE,ISSUE_DATE,TOTAL_AMOUNT,MATURITY_DATE,TENURE,INTEREST_TYPE,INTEREST_RATE,INTEREST_FREQUENCY,PRINCIPAL_REDEMPTION,REDEMPTION_FREQUENCY"></table>
    </div>
</asp:Content>
