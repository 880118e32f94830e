<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentLv1ProductionBonusInquiry.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentLv1ProductionBonusInquiry" Title="Level 1 Production Bonus Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Level 1 Production Bonus Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <label>Date from (dd/mm/yyyy) <input type="text" name="p1" /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/AgtLv1ProductionBonusSetup/GetLookUp" data-target="#list">Search</button>
        <button type="button" data-clear>New</button>
        <table id="list"></table>
    </div>
</asp:Content>
