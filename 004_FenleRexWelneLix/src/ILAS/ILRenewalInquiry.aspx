<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILRenewalInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ILRenewalInquiry" Title="Renewal Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Renewal Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>s <input type="text" name="s" /></label>
            <label>e <input type="text" name="e" /></label>
            <label>e2 <input type="text" name="e2" /></label>
            <label>p1 <input type="number" step="any" name="p1" /></label>
            <label>p2 <input type="number" step="any" name="p2" /></label>
            <label>p3 <input type="number" step="any" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p6 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
        </fieldset>
        <button type="button" data-route="api/ILRenewalInquiry/SendLetters">Send Letters</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/ILRenewalInquiry/GetLookUp" data-target="#list">Search</button>
        <table id="list"></table>
    </div>
</asp:Content>
