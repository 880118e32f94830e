<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentTerminationInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.AgentTerminationInquiry" Title="Agent Termination Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Termination Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date <input type="text" name="p3" /></label>
            <label>To Date <input type="text" name="p4" /></label>
            <label>Termination Id <input type="text" name="p1" /></label>
        </fieldset>
        <button type="button" data-route="api/AgentTerminationSetup/GetTerminationRecord" data-target="#detail">Get Termination Record</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AgentTerminationSetup/GetTerminationInquiryLookup" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
