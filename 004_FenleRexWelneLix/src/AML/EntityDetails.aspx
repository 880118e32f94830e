<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EntityDetails.aspx.cs" Inherits="FenleRex.WelneLix.AML.EntityDetails" Title="UN Entity Details" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">UN Entity Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Entity type <select name="entityType"><option value="">All</option><option value="1">Individual</option><option value="2">Entity</option></select></label>
            <label>Name <input type="text" name="nameSearch" /></label>
        </fieldset>
        <table data-source="api/GetUNList?entityType={entityType}&amp;nameSearch={nameSearch}"></table>
    </div>
</asp:Content>
