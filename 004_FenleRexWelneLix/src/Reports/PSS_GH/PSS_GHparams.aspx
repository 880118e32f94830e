<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PSS_GHparams.cs" Inherits="FenleRex.WelneLix.Reports.PSS_GH.PSS_GHparams" Title="PSS GH" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">PSS GH</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PSS_GH/PSS_GH.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
