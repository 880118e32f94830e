<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SettlementTypeSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.SettlementTypeSetup" Title="Settlement Type Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Settlement Type Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Logged User Id <input type="text" name="p1" /></label>
        </fieldset>
        <button type="button" data-route="api/SettlementType/GetSettlemenMappedUser?o={o}&p1={p1}" data-method="get">Get Settlemen Mapped User</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/SettlementEntryIL/GetSettlementType" data-method="post"></table>
    </div>
</asp:Content>
