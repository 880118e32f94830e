<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ParticipantViewer.aspx.cs" Inherits="FenleRex.WelneLix.Reports.Participant.ParticipantParam" Title="Participant List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Participant List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Policy <input type="text" name="Policy" /></label>
            <label>Agent <input type="text" name="Agent" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/Participant/ParticipantViewer.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
