<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="USList.aspx.cs" Inherits="FenleRex.WelneLix.AML.USList" Title="US Sanctions List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">US Sanctions List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Group type <select name="group_type"><option value="">All</option><option value="Individual">Individual</option><option value="Entity">Entity</option><option value="Vessel">Vessel</option><option value="Aircraft">Aircraft</option></select></label>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetUSList?group_type={group_type}&amp;nameSearch={nameSearch}" data-method="get" data-target="#list">Search</button>
        <button type="button" data-route="api/ParseUSList" data-confirm="Load the US list again?">Load list</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetUSList?group_type={group_type}&amp;nameSearch={nameSearch}"></table>
    </div>
</asp:Content>
