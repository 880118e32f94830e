<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PEPList.aspx.cs" Inherits="FenleRex.WelneLix.AML.PEPList" Title="PEP List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">PEP List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetPEPList?nameSearch={nameSearch}" data-method="get" data-target="#list">Search</button>
        <button type="button" data-route="api/ParsePEPList" data-confirm="Load the PEP list again?">Load list</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetPEPList?nameSearch={nameSearch}"></table>
    </div>
</asp:Content>
