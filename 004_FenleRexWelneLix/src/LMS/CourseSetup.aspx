<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CourseSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.CourseSetup" Title="Course Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Course Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LMS_COURSE_T") %>" />
        <input type="hidden" name="snofield" value="COURSE_ID" />
        <input type="hidden" name="duplicate_name_field" value="COURSE_NAME" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="CourseSetup" />
        <input type="hidden" name="ExtraClause" data-template="where COURSE_ID={COURSE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="COURSE_END_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="COURSE_ID" data-column />
            <label>Course code <input type="text" name="COURSE_CODE" data-column /></label>
            <label>Course name <input type="text" name="COURSE_NAME" data-column /></label>
            <label>Description <textarea name="DESCRIPTION" data-column></textarea></label>
            <label>Learning outcomes <textarea name="LEARNING_OUTCOMES" data-column></textarea></label>
            <label>Access <select name="COURSE_ACCESS_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"28","p3":"Course Access Type"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Self enrolment <select name="SELF_ENROLL_ENABLE" data-column><option value="N">No</option><option value="Y">Yes</option></select></label>
            <label>Extension allowed <select name="EXTENSION_ALLOWED" data-column><option value="N">No</option><option value="Y">Yes</option></select></label>
            <label>End date (dd/mm/yyyy) <input type="text" name="COURSE_END_DATE" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <label>Feedback form <select name="FEEDBACK_ID" data-source="api/CommonParamsLMS/GetFeedback" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="FEEDBACK_ID" data-text="FEEDBACK_NAME"></select></label>
        <button type="button" data-route="api/CommonParamsLMS/SaveCourseMappedFeedback" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"{FEEDBACK_ID}"}'>Map feedback form</button>
        <button type="button" data-route="api/CommonParamsLMS/PublishCourse" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}'>Publish</button>
        <button type="button" data-route="api/CommonParamsLMS/UnpublishCourse" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"Y"}'>Unpublish</button>
        <button type="button" data-route="api/CommonParamsLMS/DeleteCourse" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}' data-confirm="Delete this course?">Delete</button>
        <table data-source="api/CommonParamsLMS/CustomCourseQuery" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"<%: Session["USERNAME"] %>","p2":"<%: Session["LOGGEDEMPID"] %>"}' data-columns="COURSE_ID,COURSE_CODE,COURSE_NAME,COURSE_ACCESS_TYPE,PUBLISH_TAG,COURSE_END_DATE"></table>
    </div>
</asp:Content>
