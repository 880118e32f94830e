<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CustomerRegisterFormatGLParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.CustomerRegisterFormatGL.CustomerRegisterFormatGLParam" Title="Customer Register Format" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Customer Register Format</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Channel (0 for all) <input type="text" name="CHANNEL_ID" value="0" /></label>
            <label>Agent (0 for all) <input type="text" name="AGENT_ID" value="0" /></label>
            <label>Document reference (All for all) <input type="text" name="GDH_DOC_REFERENCE_NO" value="All" /></label>
            <label>Issue date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Issue date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Channel name <input type="text" name="CHANNEL_NAME" /></label>
            <label>Agent name <input type="text" name="AGENT_NAME" /></label>
        </fieldset>
        <button type="button" data-open="Reports/CustomerRegisterFormatGL/CustomerRegisterFormatGL.aspx">Show report</button>
    </div>
</asp:Content>
