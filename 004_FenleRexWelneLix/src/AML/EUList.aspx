<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EUList.aspx.cs" Inherits="FenleRex.WelneLix.AML.EUList" Title="EU Sanctions List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">EU Sanctions List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Entity type <select name="entityType"><option value="">All</option><option value="P">Person</option><option value="E">Enterprise</option></select></label>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetEUList?entityType={entityType}&amp;nameSearch={nameSearch}" data-method="get" data-target="#list">Search</button>
        <button type="button" data-route="api/ParseEUList" data-confirm="Load the EU list again?">Load list</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetEUList?entityType={entityType}&amp;nameSearch={nameSearch}"></table>
    </div>
</asp:Content>
