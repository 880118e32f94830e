<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="NewsEvents.aspx.cs" Inherits="EapprovalLORDETRAWebApplication.OnBoarding.NewsEvents" Title="News and Events" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">News and Events</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <table data-source="api/MessageSetup/GetData" data-method="post" data-columns="MESSAGE_TYPE_DESC,MESSAGE_TITLE,MESSAGE_TEXT,MESSAGE_DESIGNATION,MESSAGE_START_DATE,MESSAGE_END_DATE,MESSAGE_URL"></table>
    </div>
</asp:Content>
