<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="WebCrawlingTest.aspx.cs" Inherits="FenleRex.WelneLix.AML.WebCrawlingTest" Title="AML Web Crawling" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">AML Web Crawling</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="UserId" value="<%: Session["USERNAME"] %>" />
            <label>Keyword <input type="text" name="Keyword" /></label>
        </fieldset>
        <button type="button" data-route="api/GetCrawlingData/{Keyword}/{UserId}" data-method="get" data-target="#list">Search news</button>
        <button type="button" data-clear>New</button>
        <table id="list" data-columns="Headline,Content,PublishDate,SourceName,SourceUrl,IsNegative"></table>
    </div>
</asp:Content>
