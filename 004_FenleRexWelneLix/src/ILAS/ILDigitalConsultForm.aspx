<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILDigitalConsultForm.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ILDigitalConsultForm" Title="Digital Consent Form" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Digital Consent Form</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Url Auth Code <input type="text" name="p1" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Proposal Master Ref No <input type="text" name="ProposalMasterRefNo" /></label>
            <label>Header Rec Id <input type="number" step="any" name="HeaderRecId" /></label>
            <label>Url Auth Code <input type="text" name="UrlAuthCode" /></label>
            <label>Url Status <input type="text" name="UrlStatus" /></label>
            <label>Url Timer <input type="number" step="any" name="UrlTimer" /></label>
            <label>Check List Id <input type="number" step="any" name="CheckListId" /></label>
            <label>Check List Status <input type="number" step="any" name="CheckListStatus" /></label>
            <label>Client Ip Address <input type="text" name="ClientIpAddress" /></label>
            <label>Proposal Master Ref No <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/ILDigitalConsultForm/SaveConsentHeader">Save Consent Header</button>
        <button type="button" data-route="api/ILDigitalConsultForm/SentConsentOTP">Sent Consent OTP</button>
        <button type="button" data-route="api/ILDigitalConsultForm/GetCheckListQuestion" data-target="#detail">Get Check List Question</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILDigitalConsultForm/GetConsentHeader" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
