<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UNList.aspx.cs" Inherits="FenleRex.WelneLix.AML.UNList" Title="UN Sanctions List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">UN Sanctions List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Entity type <select name="entityType"><option value="">All</option><option value="1">Individual</option><option value="2">Entity</option></select></label>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetUNList?entityType={entityType}&amp;nameSearch={nameSearch}" data-method="get" data-target="#list">Search</button>
        <button type="button" data-route="api/ParseUNList" data-confirm="Load the UN consolidated list again?">Load list</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetUNList?entityType={entityType}&amp;nameSearch={nameSearch}" data-columns="HEADER_ID,ENTITY_TYPE_ID,FIRST_NAME,SECOND_NAME,THIRD_NAME,FOURTH_NAME,ALIAS_NAME,UN_LIST_TYPE,REFERENCE_NUMBER,LISTED_ON"></table>
    </div>
</asp:Content>
