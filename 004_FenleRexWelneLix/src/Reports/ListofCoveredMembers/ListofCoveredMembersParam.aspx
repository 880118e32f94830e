<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ListofCoveredMembersParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ListofCoveredMembers.ListofCoveredMembersParam" Title="List of Covered Members" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">List of Covered Members</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="U" value="<%: Session["USERNAME"] %>" />
            <label>Document reference no <input type="text" name="r" /></label>
            <label>Document type <input type="text" name="DT" value="P" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Product code <input type="text" name="DPC" /></label>
        </fieldset>
        <button type="button" data-open="Reports/LCM/ListofCoveredMembersContribution.aspx">Show report</button>
    </div>
</asp:Content>
