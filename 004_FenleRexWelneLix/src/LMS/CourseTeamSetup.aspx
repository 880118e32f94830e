<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CourseTeamSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.CourseTeamSetup" Title="Course Team" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Course Team</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LMS_COURSE_TEAM_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildCourseTeam") %>" />
        <input type="hidden" name="ExtraClause" data-template="where PERSON_ID={PERSON_ID} and COURSE_ID={COURSE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="JOINING_DATE,END_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Course <select name="COURSE_ID" data-column data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Learner <select name="PERSON_ID" data-column data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Joining date (dd/mm/yyyy) <input type="text" name="JOINING_DATE" data-column /></label>
            <label>End date (dd/mm/yyyy) <input type="text" name="END_DATE" data-column /></label>
            <label>Course admin <select name="IS_ADMIN" data-column><option value="N">No</option><option value="Y">Yes</option></select></label>
            <label>Quiz attempts <input type="number" name="MAX_QUIZ_ATTEMPTS" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Remove this learner?">Remove</button>
        <button type="button" data-route="api/CommonParamsLMS/ExtendLearnerCourseDuration" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"{PERSON_ID}"}'>Extend by 10 days</button>
        <button type="button" data-route="api/CommonParamsLMS/GetCourseEnrollmentRequest" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}' data-target="#requests">Enrolment requests</button>
        <button type="button" data-route="api/CommonParamsLMS/AcceptCourseEnrollmentRequest" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"{PERSON_ID}"}'>Accept request</button>
        <table id="requests"></table>
        <table data-source="api/CommonParamsLMS/CustomQueryCourseTeam" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}' data-columns="PERSON_ID,FULLNAME,JOINING_DATE_DISPLAY,END_DATE_DISPLAY,IS_ADMIN"></table>
    </div>
</asp:Content>
