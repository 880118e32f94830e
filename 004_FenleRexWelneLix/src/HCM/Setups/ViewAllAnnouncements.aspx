<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ViewAllAnnouncements.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.ViewAllAnnouncements" Title="All Announcements" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">All Announcements</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <table data-source="api/AnnouncementAndMapping/GetAnnouncement?o={o}&a={a}" data-columns="CODE,ANNOUNCEMENT_NAME,GRADES,POSITIONS"></table>
    </div>
</asp:Content>
