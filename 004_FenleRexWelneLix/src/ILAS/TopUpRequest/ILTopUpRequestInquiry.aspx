<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILTopUpRequestInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.TopUpRequest.ILTopUpRequestInquiry" Title="Top-Up Request Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Top-Up Request Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Topup doc no / Top up id <input type="text" name="p2" /></label>
            <label>From Date <input type="text" name="p3" /></label>
            <label>To Date <input type="text" name="p4" /></label>
        </fieldset>
        <button type="button" data-route="api/ILTopUpRequest/GetILTopUpRequest" data-target="#detail">Get ILTop Up Request</button>
        <button type="button" data-route="api/ILTopUpRequest/GetSavedNotes" data-target="#detail">Get Saved Notes</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILTopUpRequest/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
