<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PamentAuthMemoInviReportParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PamentAuthorizationMemoInvestigation.PamentAuthMemoInviReportParams" Title="Payment Authorization Memo (Investigation)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Payment Authorization Memo (Investigation)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Claim reference no <input type="text" name="ClaimRefernceNo" /></label>
            <label>Application <input type="text" name="AppId" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PamentAuthorizationMemoInvestigation/PamentAuthorizationMemoInviRe.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
