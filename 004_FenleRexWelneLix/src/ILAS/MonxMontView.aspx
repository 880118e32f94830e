<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MonxMontView.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.MonxMontView" Title="MONX / MONT Files" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">MONX / MONT Files</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Partner Id <input type="text" name="p1" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Partner Id <input type="text" name="PartnerId" /></label>
            <label>From Date <input type="text" name="FromDate" /></label>
            <label>To Date <input type="text" name="ToDate" /></label>
            <label>File <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/ILAS/MonxMont/DownloadTxtFile?OrgId={OrgId}&PartnerId={PartnerId}&FromDate={FromDate}&ToDate={ToDate}" data-method="get">Download Txt File</button>
        <button type="button" data-route="api/ILAS/MonxMont/UploadMont">Upload Mont</button>
        <button type="button" data-route="api/ILAS/MonxMont/GetMontHistoryRecord" data-target="#detail">Get Mont History Record</button>
        <button type="button" data-route="api/ILAS/MonxMont/LoadPartners">Load Partners</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILAS/MonxMont/GetMontHeaderRecords" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
