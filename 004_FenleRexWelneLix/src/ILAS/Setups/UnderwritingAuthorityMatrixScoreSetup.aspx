<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnderwritingAuthorityMatrixScoreSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.UnderwritingAuthorityMatrixScoreSetup" Title="Underwriting Authority Matrix Score Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Authority Matrix Score Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>App Id <input type="text" name="p1" value="13" /></label>
            <label>Authority Type <input type="text" name="p2" /></label>
            <label>Username <input type="text" name="p3" /></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/UnderwritingAuthorityMatrix/GetUnderwritingMatrixScore" data-method="post"></table>
    </div>
</asp:Content>
