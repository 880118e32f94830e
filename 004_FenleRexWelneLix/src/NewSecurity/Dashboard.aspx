<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" Inherits="System.Web.UI.Page" Title="Dashboard" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Dashboard</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <p>Application: <%: Session["APP_DESC"] %>, organisation: <%: Session["ORG_DESC"] %>, branch: <%: Session["BRANCH_DESC"] ?? Session["BRANCH_NAME"] %>.</p>
    <p>Open a page from the menu.</p>
</asp:Content>
