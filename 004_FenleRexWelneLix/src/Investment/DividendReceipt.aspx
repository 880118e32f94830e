<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DividendReceipt.aspx.cs" Inherits="FenleRex.WelneLix.Investment.DividendReceipt" Title="Dividend Receipt" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Dividend Receipt</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Company <select name="COMPANY_CODE" data-source="api/INVCommonController/GetCompanyData" data-method="post" data-value="COMPANY_CODE" data-text="COMPANY_NAME"></select></label>
            <label>Fund <select name="FUND_ID" data-source="api/INVCommonController/GetPFPortfolioHeaderDataAll" data-value="FUND_ID" data-text="FUND_NAME"></select></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/INVCommonController/GetDetails" data-columns="COMPANY_CODE,COMPANY_NAME"></table>
    </div>
</asp:Content>
