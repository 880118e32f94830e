<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimIntimationReportGenerator.aspx.cs" Inherits="FenleRex.WelneLix.Reports.RequirementLetter.ClaimIntimationReportGenerator" Title="Requirement Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Requirement Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" value="30" /></label>
            <label>Claim reference no. <input type="text" name="ClaimRefernceNo" /></label>
        </fieldset>
        <button type="button" data-open="Reports/RequirementLetter/RequirementLetter.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
