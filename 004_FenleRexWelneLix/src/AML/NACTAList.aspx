<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="NACTAList.aspx.cs" Inherits="FenleRex.WelneLix.AML.NACTAList" Title="NACTA List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">NACTA List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetNACTAList?nameSearch={nameSearch}" data-method="get" data-target="#list">Search</button>
        <button type="button" data-route="api/ParseNACTAList" data-confirm="Load the NACTA list again?">Load list</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetNACTAList?nameSearch={nameSearch}"></table>
    </div>
</asp:Content>
