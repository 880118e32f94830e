<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CandidateSetup.aspx.cs" Inherits="FenleRex.WelneLix.Candidate.CandidateSetup" Title="Candidate Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Candidate Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("CANDIDATE") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildCandidateSetup") %>" />
        <input type="hidden" name="snofield" value="CANDIDATE_ID" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="CandidateSetup" />
        <input type="hidden" name="ExtraClause" data-template="where CANDIDATE_ID={CANDIDATE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="DOB,CNI_EXPIRY_DATE,CN_ISSUE_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="CANDIDATE_ID" data-column />
            <label>First name <input type="text" name="FIRSTNAME" data-column /></label>
            <label>Middle name <input type="text" name="MIDDLE_NAME" data-column /></label>
            <label>Last name <input type="text" name="LAST_NAME" data-column /></label>
            <label>Father name <input type="text" name="FATHER_NAME" data-column /></label>
            <label>CNIC <input type="text" name="CNIC" data-column /></label>
            <label>Date of birth (dd/mm/yyyy) <input type="text" name="DOB" data-column /></label>
            <label>Gender <select name="GENDER" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"22","p3":"Gender"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Status <select name="CANDIDATE_STATUS" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"16","p3":"Candidate Status"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Source <input type="text" name="CANDIDATE_SOURCE" data-column /></label>
            <label>Personal e-mail <input type="email" name="PERSNL_EMAIL" data-column /></label>
            <label>Cell <input type="text" name="PERSNL_CELL" data-column /></label>
            <label>Current address <input type="text" name="CURRENT_ADDRESS" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <fieldset>
            <label>Attachment <input type="file" name="file" /></label>
            <button type="button" data-route="api/CandidateSetup/{CANDIDATE_ID}/UploadAttachment">Upload attachment</button>
        </fieldset>
        <button type="button" data-route="api/CandidateSetup/GetQualifGridData" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{CANDIDATE_ID}"}' data-target="#qualifications">Qualifications</button>
        <table id="qualifications"></table>
        <table data-source="api/CandidateSetup/GetGridData" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p2":"16","p11":"0"}' data-columns="CID,FULLNAME,CNIC,CANDIDATE_STATUS_DESC,PERSNL_EMAIL,CANDIDATEOWNER"></table>
    </div>
</asp:Content>
