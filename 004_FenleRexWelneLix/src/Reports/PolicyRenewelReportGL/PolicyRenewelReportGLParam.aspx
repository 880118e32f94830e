<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PolicyRenewelReportGLParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PolicyRenewelReportGL.PolicyRenewelReportGLParam" Title="Policy Renewal Report GL" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Renewal Report GL</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Channel <input type="text" name="CHANNEL_ID" value="0" /></label>
            <label>Agent <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Policy no <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
            <label>Participant <input type="text" name="Participant" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Channel name <input type="text" name="SelectedChannel" /></label>
            <label>Agent name <input type="text" name="SelectedAgent" /></label>
            <label>Participant name <input type="text" name="SelectedParticipate" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PolicyRenewelReportGL/PolicyRenewelReportGL.aspx">Show report</button>
    </div>
</asp:Content>
