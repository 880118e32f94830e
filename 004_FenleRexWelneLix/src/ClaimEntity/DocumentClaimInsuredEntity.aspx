<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DocumentClaimInsuredEntity.aspx.cs" Inherits="FenleRex.WelneLix.ClaimEntity.DocumentClaimInsuredEntity" Title="Claim Documents of the Insured" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Claim Documents of the Insured</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <label>Policy application <input type="number" name="a" /></label>
            <label>Claim no <input type="text" name="ClaimNo" /></label>
            <label>Claim year <input type="text" name="CLAIM_YEAR" /></label>
            <label>Document serial no <input type="text" name="SerialNo" /></label>
            <label>Document (file) <input type="file" name="file" /></label>
            <label>File name <input type="text" name="FileName" /></label>
        </fieldset>
        <button type="button" data-route="api/ClaimEntity/{ClaimNo}/{SerialNo}/UploadAttachment">Upload document</button>
        <button type="button" data-route="api/ClaimEntity/DownloadRequiredAttachment?FileName={FileName}&amp;ClaimNo={ClaimNo}" data-method="get">Download document</button>
        <button type="button" data-route="api/ClaimEntity/MarkRequiredDocCompleted" data-body='{"OrgId":"{o}","BranchId":"{b}","AppId":"{a}","ClaimNo":"{ClaimNo}","CLAIM_YEAR":"{CLAIM_YEAR}"}'>Mark documents completed</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ClaimEntity/CustomQueryRequiredAttachment" data-method="post" data-body='{"o":"{o}","a":"{a}","p1":"{ClaimNo}","p2":"{CLAIM_YEAR}"}'></table>
    </div>
</asp:Content>
