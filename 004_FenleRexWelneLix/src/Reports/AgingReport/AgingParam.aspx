<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgingParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.AgingReport.AgingParam" Title="Aging Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Aging Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Channel <input type="text" name="CHANNEL_ID" /></label>
            <label>Agent <input type="text" name="AGENT_ID" /></label>
            <label>Document reference <input type="text" name="GDH_DOC_REFERENCE_NO" /></label>
            <label>Participant <input type="text" name="Participant" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Policy type <input type="text" name="PolicyType" /></label>
            <label>Channel name <input type="text" name="SelectedChannel" /></label>
            <label>Agent name <input type="text" name="SelectedAgent" /></label>
            <label>Participant name <input type="text" name="SelectedParticipate" /></label>
        </fieldset>
        <button type="button" data-open="Reports/AgingReport/AgingReport.aspx">Show report</button>
    </div>
</asp:Content>
