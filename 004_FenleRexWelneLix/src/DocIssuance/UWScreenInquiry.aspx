<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UWScreenInquiry.aspx.cs" Inherits="FenleRex.WelneLix.DocIssuance.UWScreenInquiry" Title="Underwriting Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code <input type="text" name="p2" /></label>
            <label>App Id <input type="text" name="p3" value="13" /></label>
            <label>Takaful Type <input type="text" name="p4" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" /></label>
            <label>Partner Id <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntryViewer/GetUWInquiryLookUp" data-method="post"></table>
    </div>
</asp:Content>
