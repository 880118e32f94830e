<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ListOfCoveredMembersGH.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ListOfCoveredMembersGH.ListOfCoveredMembersGH" Title="List of Covered Members (GH)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">List of Covered Members (GH)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="App_id" /></label>
            <label>Participant code <input type="text" name="pps_code" /></label>
            <label>Participant name <input type="text" name="pps_name" /></label>
            <label>Master reference no <input type="text" name="MasterRef" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
