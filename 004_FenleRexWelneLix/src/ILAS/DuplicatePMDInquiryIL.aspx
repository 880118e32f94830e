<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DuplicatePMDInquiryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.DuplicatePMDInquiryIL" Title="Duplicate PMD Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Duplicate PMD Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Process id <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p5 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
            <label>p8 <input type="text" name="p8" /></label>
        </fieldset>
        <button type="button" data-route="api/DuplicatePMDIL/GetHeaderSavedData" data-target="#detail">Get Header Saved Data</button>
        <button type="button" data-route="api/DuplicatePMDIL/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/DuplicatePMDIL/GetSavedNotes" data-target="#detail">Get Saved Notes</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DuplicatePMDIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
