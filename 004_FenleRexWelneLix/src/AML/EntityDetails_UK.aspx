<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EntityDetails_UK.aspx.cs" Inherits="FenleRex.WelneLix.AML.EntityDetails_UK" Title="UK Entity Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">UK Entity Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Group id <input type="number" name="group_id" /></label>
        </fieldset>
        <table data-source="api/GetEntityDetails_UK?group_id={group_id}"></table>
        <table data-source="api/GetAKA?group_id={group_id}"></table>
        <table data-source="api/GetDOB?group_id={group_id}"></table>
        <table data-source="api/GetAddress?group_id={group_id}"></table>
    </div>
</asp:Content>
