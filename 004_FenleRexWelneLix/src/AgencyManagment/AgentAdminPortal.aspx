<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentAdminPortal.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentAdminPortal" Title="Agent Admin Portal" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Admin Portal</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <label>Agent id <input type="text" name="p1" /></label>
        </fieldset>
        <button type="button" data-route="api/AgentSetup/GetAgentPersistancy" data-target="#list">Persistency</button>
        <button type="button" data-route="api/AgentSetup/GetAgentWisePersistancy" data-target="#list">Agent-wise persistency</button>
        <button type="button" data-route="api/AgentSetup/GetPartnerWisePersistancy" data-target="#list">Partner-wise persistency</button>
        <button type="button" data-clear>New</button>
        <table id="list"></table>
    </div>
</asp:Content>
