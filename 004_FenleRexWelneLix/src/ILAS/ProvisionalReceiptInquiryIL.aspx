<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ProvisionalReceiptInquiryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ProvisionalReceiptInquiryIL" Title="Provisional Receipt Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Provisional Receipt Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Policy No From / Receipt no <input type="text" name="p2" /></label>
            <label>Policy No To / Pr month <input type="text" name="p3" /></label>
            <label>Partner Id / Pr year <input type="text" name="p4" /></label>
            <label>Account Code <input type="text" name="p5" /></label>
            <label>Client Code <input type="text" name="p6" /></label>
            <label>Channel Id <input type="text" name="p7" /></label>
            <label>Date From <input type="text" name="p8" /></label>
            <label>Date To <input type="text" name="p9" /></label>
            <label>Clear Tag <input type="text" name="p10" /></label>
            <label>Fiscal Year <input type="text" name="p11" /></label>
            <label>Cnic <input type="text" name="p12" /></label>
            <label>Phone No <input type="text" name="p13" /></label>
            <label>Mont Batch No <input type="text" name="p14" /></label>
            <label>s <input type="text" name="s" /></label>
            <label>e <input type="text" name="e" /></label>
            <label>e2 <input type="text" name="e2" /></label>
        </fieldset>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetSavedHeaderData" data-target="#detail">Get Saved Header Data</button>
        <button type="button" data-route="api/ProvisionalReceiptIL/GetSavedDetailData" data-target="#detail">Get Saved Detail Data</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProvisionalReceiptIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
