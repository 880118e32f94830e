<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ShareIssuingCompanySetup.aspx.cs" Inherits="FenleRex.WelneLix.Investment.ShareIssuingCompanySetup" Title="Share Issuing Company Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Share Issuing Company Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("INV_SHAREISSUING_SETUP_T") %>" />
        <input type="hidden" name="snofield" value="COMPANY_CODE" />
        <input type="hidden" name="duplicate_name_field" value="COMPANY_NAME" />
        <input type="hidden" name="IncludeAuditCols" value="false" />
        <input type="hidden" name="ExtraClause" data-template="where COMPANY_CODE={COMPANY_CODE}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="APPLICATION_ID" value="<%: Session["APP_ID"] %>" />
        <fieldset>
            <input type="hidden" name="COMPANY_CODE" data-column />
            <label>Company name <input type="text" name="COMPANY_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/INVCommonController/GetCompanyData" data-method="post" data-columns="COMPANY_CODE,COMPANY_NAME"></table>
        <table data-source="api/INVShareIssuing/GetShareIssuingAddress" data-method="post" data-body='{"o":"{o}","a":"{APPLICATION_ID}","p1":"{COMPANY_CODE}"}'></table>
    </div>
</asp:Content>
