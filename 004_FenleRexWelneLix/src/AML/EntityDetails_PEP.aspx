<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EntityDetails_PEP.aspx.cs" Inherits="FenleRex.WelneLix.AML.EntityDetails_PEP" Title="PEP Entity Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">PEP Entity Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Header id <input type="text" name="header_id" /></label>
        </fieldset>
        <table data-source="api/GetEntityDetails_PEP?header_id={header_id}"></table>
        <table data-source="api/GetAliases_PEP?header_id={header_id}"></table>
        <table data-source="api/GetEmails_PEP?header_id={header_id}"></table>
        <table data-source="api/GetPhones_PEP?header_id={header_id}"></table>
        <table data-source="api/GetCountries_PEP?header_id={header_id}"></table>
    </div>
</asp:Content>
