<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentLevelChange.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentLevelChange" Title="Agent Level Change" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Level Change</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <label>Agent id <input type="text" name="p1" /></label>
            <label>Partner id <input type="number" name="p2" /></label>
            <label>Channel id <input type="number" name="p3" /></label>
            <label>Model id <input type="number" name="p4" /></label>
        </fieldset>
        <button type="button" data-route="api/AgentLevelChangeProcess/GetDesignationLog" data-target="#list">Designation history</button>
        <button type="button" data-route="api/AgentLevelChangeProcess/GetPendingProposal" data-target="#list">Pending proposals</button>
        <button type="button" data-clear>New</button>
        <table id="list"></table>
    </div>
</asp:Content>
