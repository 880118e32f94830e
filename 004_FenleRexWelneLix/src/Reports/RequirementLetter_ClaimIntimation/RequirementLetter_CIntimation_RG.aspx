<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="RequirementLetter_CIntimation_RG.aspx.cs" Inherits="FenleRex.WelneLix.Reports.RequirementLetter_ClaimIntimation.RequirementLetter_CIntimation_RG" Title="Requirement Letter (Claim Intimation)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Requirement Letter (Claim Intimation)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" value="30" /></label>
            <label>Claim reference no. <input type="text" name="ClaimRefernceNo" /></label>
        </fieldset>
        <button type="button" data-open="Reports/RequirementLetter_ClaimIntimation/RequirementLetter_ClaimIntimation.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
