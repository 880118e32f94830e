<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CBCInquiry.aspx.cs" Inherits="FenleRex.WelneLix.DocIssuance.CBCInquiry" Title="CBC Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">CBC Inquiry</asp:Content>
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
            <label>p5 <input type="text" name="p5" /></label>
            <label>p6 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
            <label>p8 <input type="text" name="p8" /></label>
            <label>p9 <input type="text" name="p9" /></label>
            <label>p10 <input type="text" name="p10" /></label>
            <label>p11 <input type="text" name="p11" /></label>
            <label>p12 <input type="text" name="p12" /></label>
            <label>p13 <input type="text" name="p13" /></label>
        </fieldset>
        <button type="button" data-route="api/ProposalEntry/GetCBCProcessSavedData" data-target="#detail">Get CBCProcess Saved Data</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntry/GetCBCLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
