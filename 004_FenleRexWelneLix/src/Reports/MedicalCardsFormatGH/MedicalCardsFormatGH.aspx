<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MedicalCardsFormatGH.aspx.cs" Inherits="FenleRex.WelneLix.Reports.MedicalCardsFormatGH.MedicalCardsFormatGH" Title="Medical Cards Format" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Medical Cards Format</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Participant code <input type="text" name="p1" /></label>
            <label>Master reference no <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/Reports/GetMedicalCardsFormatGH" data-target="#cards">Show cards</button>
        <table id="cards"></table>
    </div>
</asp:Content>
