<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PMDCoverLetterParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PMD.PMDCoverLetterParam" Title="PMD Cover Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">PMD Cover Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
</asp:Content>
