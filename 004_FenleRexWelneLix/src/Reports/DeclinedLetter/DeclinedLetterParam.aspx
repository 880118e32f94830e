<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DeclinedLetterParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.DeclinedLetter.DeclinedLetterParam" Title="Declined Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Declined Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Policy (master reference) <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Client branch (0 for all) <input type="text" name="Branch" value="0" /></label>
            <label>Item no (0 for all) <input type="text" name="ItemNo" value="0" /></label>
            <label>Endorsement no (All for all) <input type="text" name="EndorsementNo" value="All" /></label>
        </fieldset>
        <button type="button" data-open="Reports/DeclinedLetter/DeclinedLetter.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
