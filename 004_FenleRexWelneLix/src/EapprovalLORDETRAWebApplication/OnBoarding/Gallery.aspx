<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Gallery.aspx.cs" Inherits="EapprovalLORDETRAWebApplication.OnBoarding.Gallery" Title="Gallery" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Gallery</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <table data-source="api/MessageSetup/GetImagesAll" data-columns="MESSAGE_ID,IMAGE_ID,IMAGE_DESC,IMAGE_LOCATION"></table>
    </div>
</asp:Content>
