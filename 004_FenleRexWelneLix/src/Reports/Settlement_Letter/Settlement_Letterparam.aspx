<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Settlement_Letterparam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.Settlement_Letter.Settlement_Letterparam" Title="Settlement Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Settlement Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" value="30" /></label>
            <label>Claim reference no. <input type="text" name="ClaimRefernceNo" /></label>
        </fieldset>
        <button type="button" data-open="Reports/Settlement_Letter/Settlement_LetterCl.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
