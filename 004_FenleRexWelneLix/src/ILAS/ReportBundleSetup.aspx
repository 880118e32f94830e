<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ReportBundleSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ReportBundleSetup" Title="Report Bundle Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Report Bundle Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>App Id <input type="text" name="p1" value="13" /></label>
            <label>Bundle Id <input type="text" name="p3" /></label>
            <label>Document No <input type="text" name="DocumentNo" /></label>
            <label>Record Type <input type="text" name="RecordType" /></label>
            <label>Doc Type <input type="text" name="DocType" /></label>
            <label>Reference Key <input type="text" name="ReferenceKey" /></label>
        </fieldset>
        <button type="button" data-route="api/Reports/GetBundleTypes" data-target="#detail">Get Bundle Types</button>
        <button type="button" data-route="api/DuplicatePMDIL/SentReportBundle">Sent Report Bundle</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/Reports/GetReportBundleSetup" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
