<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EntityDetails_EU.aspx.cs" Inherits="FenleRex.WelneLix.AML.EntityDetails_EU" Title="EU Entity Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">EU Entity Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Header id <input type="number" name="headerId" /></label>
        </fieldset>
        <table data-source="api/GetEntityDetails_EU?headerId={headerId}"></table>
        <table data-source="api/GetAlias?headerId={headerId}"></table>
        <table data-source="api/GetDOB_EU?headerId={headerId}"></table>
        <table data-source="api/GetAddress_EU?headerId={headerId}"></table>
        <table data-source="api/GetCitizenship?headerId={headerId}"></table>
        <table data-source="api/GetContactInfo?headerId={headerId}"></table>
        <table data-source="api/GetIdentification?headerId={headerId}"></table>
        <table data-source="api/GetRegulation?headerId={headerId}"></table>
        <table data-source="api/GetSubjectType?headerId={headerId}"></table>
    </div>
</asp:Content>
