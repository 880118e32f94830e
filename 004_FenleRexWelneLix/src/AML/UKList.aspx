<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UKList.aspx.cs" Inherits="FenleRex.WelneLix.AML.UKList" Title="UK Sanctions List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">UK Sanctions List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Group type <select name="group_type"><option value="All">All</option><option value="Individual">Individual</option><option value="Entity">Entity</option><option value="Ship">Ship</option></select></label>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetUKList?group_type={group_type}&amp;nameSearch={nameSearch}" data-method="get" data-target="#list">Search</button>
        <button type="button" data-route="api/ParseUKList" data-confirm="Load the UK list again?">Load list</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetUKList?group_type={group_type}&amp;nameSearch={nameSearch}"></table>
    </div>
</asp:Content>
