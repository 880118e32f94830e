<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnderwritingProcessTypeSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.UnderwritingProcessTypeSetup" Title="Underwriting Process Type Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Process Type Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Process Type Id <input type="text" name="p1" /></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsILAS/GetDecisions" data-method="post"></table>
    </div>
</asp:Content>
