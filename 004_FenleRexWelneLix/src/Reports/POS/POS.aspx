<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="POS.aspx.cs" Inherits="FenleRex.WelneLix.Reports.POS.POS" Title="POS" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">POS</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
</asp:Content>
