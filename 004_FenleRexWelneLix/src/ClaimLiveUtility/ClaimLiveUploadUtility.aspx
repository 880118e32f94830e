<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ClaimLiveUploadUtility.aspx.cs" Inherits="FenleRex.WelneLix.ClaimLiveUtility.ClaimLiveUploadUtility" Title="Claim Live Upload Utility" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Live Upload Utility</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="UploadDataObj" data-template='{"p1":"{ClaimNo}","p2":"{CLAIM_YEAR}"}' />
        <fieldset>
            <label>Claim no <input type="text" name="ClaimNo" /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" /></label>
            <label>File <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/Attachment/Upload/ClaimIntimationAttachment">Upload claim attachment</button>
        <button type="button" data-route="api/Attachment/Upload/ClaimRequestReqAttachment">Upload required document</button>
        <button type="button" data-route="api/Attachment/Upload/ClaimSettlement">Upload settlement attachment</button>
        <button type="button" data-clear>New</button>
    </div>
</asp:Content>
