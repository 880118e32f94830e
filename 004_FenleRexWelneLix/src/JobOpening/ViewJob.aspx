<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewJob.aspx.cs" Inherits="FenleRex.WelneLix.JobOpening.ViewJob" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Job Opening</title>
    <script src="<%: ResolveUrl("~/Scripts/screen.js") %>"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div data-screen>
            <div data-message></div>
            <div id="successMessage" runat="server"></div>
            <input type="hidden" name="ORG_ID" value="<%: Request.QueryString["o"] ?? "1" %>" />
            <input type="hidden" name="CANDIDATE_STATUS" value="1" />
            <label>Job opening <input type="text" name="APPLIED_FOR" value="<%: Request.QueryString["j"] %>" /></label>
            <table data-source="api/JobOpeningSetup/GetJobDetail?o={ORG_ID}&amp;p1={APPLIED_FOR}" data-columns="JOB_OPENING_ID,POSTING_TITLE,COUNTRY_DESC,PUBLISH_DATE,TARGET_DATE"></table>
            <fieldset>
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
            <fieldset>
                <label>CV <input type="file" id="File1" name="File1" runat="server" /></label>
                <button type="button" data-route="api/JobOpeningSetup/SaveApplicantAttach">Attach CV</button>
            </fieldset>
            <button type="button" data-route="api/JobOpeningSetup/SubmitApplication" data-body='{"p1":"{ORG_ID}","p2":"{CANDIDATE_ID}"}'>Submit application</button>
        </div>
    </form>
</body>
</html>
