<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MutualFundSetup.aspx.cs" Inherits="FenleRex.WelneLix.Investment.MutualFundSetup" Title="Mutual Fund Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Mutual Fund Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("MUTUAL_FUND_SETUP_T") %>" />
        <input type="hidden" name="duplicate_name_field" value="FUND_NAME" />
        <input type="hidden" name="IncludeAuditCols" value="false" />
        <input type="hidden" name="ExtraClause" data-template="where FUND_ID={FUND_ID}" />
        <fieldset>
            <label>Fund <select name="FUND_ID" data-column data-source="api/INVCommonController/GetFundKeysFiltered" data-value="FUND_KEY" data-text="FUND_NAME"></select></label>
            <label>Fund name <input type="text" name="FUND_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/INVCommonController/GetPFPortfolioHeaderDataAll" data-columns="FUND_ID,FUND_NAME"></table>
        <table data-source="api/INVCommonController/GetFundKeysAll" data-columns="FUND_KEY,FUND_NAME"></table>
    </div>
</asp:Content>
