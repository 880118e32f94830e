<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ApplyJobForm.aspx.cs" Inherits="FenleRex.WelneLix.JobOpening.ApplyJobForm" Title="Apply for a Job" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Apply for a Job</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="CANDIDATE_STATUS" value="1" />
            <label>Job opening <select name="APPLIED_FOR" data-source="api/CommonParamsRecruitment/GetJobPosting" data-method="post" data-value="JOB_OPENING_ID" data-text="POSTING_TITLE"></select></label>
            <label>Title <select name="TITLE" data-source="api/JobOpeningSetup/GetFromGeneralParameter?o={ORG_ID}&amp;p=22&amp;s=Title" data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>First name <input type="text" name="FIRSTNAME" /></label>
            <label>Middle name <input type="text" name="MIDDLE_NAME" /></label>
            <label>Last name <input type="text" name="LAST_NAME" /></label>
            <label>Father name <input type="text" name="FATHERNAME" /></label>
            <label>CNIC <input type="text" name="CNIC" /></label>
            <label>CNIC issue date (dd/mm/yyyy) <input type="text" name="CNIC_ISSUE_DATE" /></label>
            <label>CNIC expiry date (dd/mm/yyyy) <input type="text" name="CNIC_EXPIRY_DATE" /></label>
            <label>Date of birth (dd/mm/yyyy) <input type="text" name="DOB" /></label>
            <label>Gender <select name="GENDER" data-source="api/JobOpeningSetup/GetFromGeneralParameter?o={ORG_ID}&amp;p=22&amp;s=Gender" data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Personal e-mail <input type="email" name="PERSNL_EMAIL" /></label>
            <label>Cell <input type="text" name="PERSNL_CELL" /></label>
            <label>Current address <input type="text" name="CURRENT_ADDRESS" /></label>
            <label>Current salary <input type="number" name="CURRENT_SALARY" /></label>
            <label>Expected salary <input type="number" name="EXPECTED_SALARY" /></label>
            <input type="hidden" name="CANDIDATE_ID" />
        </fieldset>
        <button type="button" data-route="api/JobOpeningSetup/SaveApplicantInfo">Save application</button>
        <button type="button" data-route="api/JobOpeningSetup/SubmitApplication" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"{CANDIDATE_ID}"}'>Submit application</button>
        <asp:Button ID="Button1" runat="server" Text="Reload" />
        <table data-source="api/JobOpeningSetup/GetJobDetail?o=<%: Session["ORG_ID"] %>&amp;p1={APPLIED_FOR}" data-columns="JOB_OPENING_ID,POSTING_TITLE,COUNTRY_DESC,TARGET_DATE"></table>
        <table data-source="api/CandidateSetup/GetScreeningGrid" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p2":"16","p6":"{APPLIED_FOR}","p9":"Y"}' data-columns="CID,FULLNAME,CNIC,PERSNL_EMAIL,IS_SUBMIT"></table>
    </div>
</asp:Content>
