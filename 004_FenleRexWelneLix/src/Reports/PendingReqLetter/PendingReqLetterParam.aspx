<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PendingReqLetter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PendingReqLetter.PendingReqLetterParam" Title="Pending Requirements Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Pending Requirements Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Policy (master ref.) <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Application <input type="text" name="AppId" /></label>
            <label>Branch <input type="text" name="Branch" value="0" /></label>
            <label>Item no <input type="text" name="ItemNo" value="0" /></label>
            <label>Endorsement no <input type="text" name="EndorsementNo" value="All" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PendingReqLetter/PendingReqLetter.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
