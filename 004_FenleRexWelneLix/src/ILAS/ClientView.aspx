<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClientView.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ClientView" Title="Client View" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Client View</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>App Id <input type="text" name="p1" value="13" /></label>
            <label>Client Code <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/ProposalEntry/GetDataForClientByClientCode" data-target="#detail">Get Data For Client By Client Code</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForProfileTab" data-target="#detail">Get Data For Profile Tab</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForPersonalInfo" data-target="#detail">Get Data For Personal Info</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntry/GetDataForClient" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
