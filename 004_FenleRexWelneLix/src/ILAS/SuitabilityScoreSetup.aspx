<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="SuitabilityScoreSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.SuitabilityScoreSetup" Title="Suitability Score Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Suitability Score Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsILAS/GetStatusMapping" data-method="post"></table>
    </div>
</asp:Content>
