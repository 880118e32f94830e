<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ListSelect.aspx.cs" Inherits="FenleRex.WelneLix.AML.ListSelect" Title="AML List Selection" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">AML List Selection</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <button type="button" data-route="api/GetListCount?nameSearch={nameSearch}" data-method="get" data-target="#list">Screen</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-source="api/GetListCount?nameSearch={nameSearch}" data-columns="Key,Value"></table>
    </div>
</asp:Content>
