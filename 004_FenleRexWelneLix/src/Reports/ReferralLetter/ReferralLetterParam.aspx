<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ReferralLetterParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ReferralLetter.ReferralLetterParam" Title="Referral Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Referral Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" value="11" /></label>
            <label>Membership (master reference) no. <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Branch (0 for all) <input type="text" name="Branch" value="0" /></label>
            <label>Member (0 for all) <input type="text" name="ItemNo" value="0" /></label>
        </fieldset>
        <button type="button" data-open="Reports/Referral/Referral.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
