<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILCommissionCycleProcessInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.ILCommissionCycleProcessInquiry" Title="Commission Cycle Process Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Commission Cycle Process Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Channel Id / Batch No <input type="text" name="p2" /></label>
            <label>Model Id <input type="text" name="p3" /></label>
            <label>p4 <input type="text" name="p4" /></label>
            <label>Date From <input type="text" name="p5" /></label>
            <label>Date To <input type="text" name="p6" /></label>
        </fieldset>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetSavedHeader" data-target="#detail">Get Saved Header</button>
        <button type="button" data-route="api/ILCommissionCycleProcess/GetSavedDetail" data-target="#detail">Get Saved Detail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILCommissionCycleProcess/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
