<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PamentAuthMemoRG.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PamentAuthorizationMemo.PamentAuthMemoRG" Title="Payment Authorization Memo" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Payment Authorization Memo</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Claim reference no <input type="text" name="ClaimRefernceNo" /></label>
            <label>Application <input type="text" name="AppId" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PamentAuthorizationMemo/PamentAuthorizationMemoRe.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
