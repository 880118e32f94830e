<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnitNAVAdjustmentInquiryIL.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.UnitNAVAdjustmentInquiryIL" Title="Unit NAV Adjustment Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Unit NAV Adjustment Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id / key <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>App Id / Process id / Reference Process Id <input type="text" name="p2" value="13" /></label>
        </fieldset>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/GetHeaderSavedData" data-target="#detail">Get Header Saved Data</button>
        <button type="button" data-route="api/UnitNAVAdjustmentEntryIL/GetSavedUnitNAVAdjustments" data-target="#detail">Get Saved Unit NAVAdjustments</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/UnitNAVAdjustmentEntryIL/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
