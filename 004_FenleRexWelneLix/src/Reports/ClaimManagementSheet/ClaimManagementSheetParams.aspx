<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimManagementSheetParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ClaimManagementSheet.ClaimManagementSheetParams" Title="Claim Management Sheet" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Management Sheet</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="AppId" value="<%: Session["APP_ID"] %>" />
            <label>Claim reference no <input type="text" name="ClaimRefernceNo" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ClaimManagementSheet/ClaimManagementSheet.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
