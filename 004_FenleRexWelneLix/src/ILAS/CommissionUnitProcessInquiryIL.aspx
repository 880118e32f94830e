<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CommissionUnitProcessInquiryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.CommissionUnitProcessInquiryIL" Title="Commission Unit Process Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Unit Process Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Process id <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/CommissionUnitProcess/GetSavedHeader" data-target="#detail">Get Saved Header</button>
        <button type="button" data-route="api/CommissionUnitProcess/GetSavedDetail" data-target="#detail">Get Saved Detail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommissionUnitProcess/GetCommissionUnitProcess" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
