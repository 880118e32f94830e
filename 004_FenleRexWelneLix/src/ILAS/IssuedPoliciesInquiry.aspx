<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="IssuedPoliciesInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.IssuedPoliciesInquiry" Title="Issued Policies Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Issued Policies Inquiry</asp:Content>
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
            <label>p1 <input type="text" name="p1" /></label>
            <label>p2 <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p6 <input type="text" name="p6" /></label>
        </fieldset>
        <button type="button" data-route="api/IssuedPoliciesInquiry/SendLetters">Send Letters</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/IssuedPoliciesInquiry/GetLookUp" data-method="post"></table>
    </div>
</asp:Content>
