<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILCommissionCycleInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.ILCommissionCycleInquiry" Title="Commission Cycle Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Cycle Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>p1 <input type="text" name="p1" /></label>
            <label>p2 <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
        </fieldset>
        <button type="button" data-route="api/ILCommissionCycleInquiry/GetCommissionCycle" data-target="#detail">Get Commission Cycle</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILCommissionCycleInquiry/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
