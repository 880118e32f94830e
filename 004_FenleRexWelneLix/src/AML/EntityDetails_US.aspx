<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EntityDetails_US.aspx.cs" Inherits="FenleRex.WelneLix.AML.EntityDetails_US" Title="US Entity Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">US Entity Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Header id <input type="number" name="headerID" /></label>
        </fieldset>
        <table data-source="api/GetEntityDetails_US?headerID={headerID}"></table>
        <table data-source="api/GetAKA_US?headerID={headerID}"></table>
        <table data-source="api/GetDOB_US?headerID={headerID}"></table>
        <table data-source="api/GetPOB_US?headerID={headerID}"></table>
        <table data-source="api/GetAddress_US?headerID={headerID}"></table>
        <table data-source="api/GetID_US?headerID={headerID}"></table>
        <table data-source="api/GetCitizenship_US?headerID={headerID}"></table>
    </div>
</asp:Content>
