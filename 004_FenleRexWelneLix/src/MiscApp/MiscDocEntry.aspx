<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MiscDocEntry.aspx.cs" Inherits="FenleRex.WelneLix.MiscApp.MiscDocEntry" Title="Misc Document Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Misc Document Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
    </div>
</asp:Content>
