<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="GLDataExtractwithReTakafulParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.GLDataExtractwithReTakaful.GLDataExtractwithReTakafulParam" Title="GL Data Extract with ReTakaful" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">GL Data Extract with ReTakaful</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/GLDataExtractwithReTakaful/GLDataExtractwithReTakaful.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
