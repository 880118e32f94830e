<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentAptLetterParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.AgentAptLetter.AgentAptLetterParam" Title="Agent Appointment Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Appointment Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <label>Agent <input type="text" name="Agent" /></label>
            <label>Partner <input type="text" name="Partner" /></label>
            <label>Channel <input type="text" name="Channal" /></label>
            <label>Model <input type="text" name="Model" /></label>
        </fieldset>
        <button type="button" data-open="Reports/AgentAptLetter/AgentAptLetter.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
