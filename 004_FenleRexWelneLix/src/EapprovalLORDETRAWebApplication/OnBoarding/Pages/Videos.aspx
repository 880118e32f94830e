<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Videos.aspx.cs" Inherits="EapprovalLORDETRAWebApplication.OnBoarding.Pages.Videos" Title="Videos" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Videos</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <table data-source="api/MessageSetup/GetDataByDesc" data-method="post" data-columns="MESSAGE_TYPE_DESC,MESSAGE_TITLE,MESSAGE_URL,URL2,URL3,URL4,URL5,MESSAGE_START_DATE,MESSAGE_END_DATE"></table>
    </div>
</asp:Content>
