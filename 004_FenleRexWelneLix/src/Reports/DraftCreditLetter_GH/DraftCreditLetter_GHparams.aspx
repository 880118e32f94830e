<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DraftCreditLetter_GHparams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.DraftCreditLetter_GH.DraftCreditLetter_GHparams" Title="Draft Credit Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Draft Credit Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
        </fieldset>
        <button type="button" data-open="Reports/DraftCreditLetter_GH/DraftCreditLetter_GH.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
