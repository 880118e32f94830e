<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ListOfCMContribution.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ListOfCMContribution.ListOfCMContribution" Title="List of Covered Members Contribution" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">List of Covered Members Contribution</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Branch (business unit, All for every one) <input type="text" name="BranchCode" value="All" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ListOfCMContribution/ListOfCmViewer.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
