<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimDischargeParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ClaimDischarge.ClaimDischargeParams" Title="Claim Discharge" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Discharge</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Claim reference no <input type="text" name="ClaimRefernceNo" /></label>
            <label>Claim no <input type="text" name="ClaimNo" /></label>
            <label>Sub product code <input type="text" name="SubProductCode" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ClaimDischarge/ClaimDischargeRe.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
