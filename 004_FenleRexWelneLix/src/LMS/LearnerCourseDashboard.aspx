<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LearnerCourseDashboard.aspx.cs" Inherits="FenleRex.WelneLix.LMS.LearnerCourseDashboard" Title="Learner Course Dashboard" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Learner Course Dashboard</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="PERSON_ID" value="<%: Session["LOGGEDEMPID"] %>" />
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Course <select name="COURSE_ID" data-source="api/CommonParamsLMS/CustomQueryForMyCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"<%: Session["LOGGEDEMPID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Module <input type="text" name="MODULE_MAIN_ID" /></label>
            <label>Item <input type="text" name="MODULE_ID" /></label>
        </fieldset>
        <button type="button" data-route="api/CommonParamsLMS/MarkModuleComplete">Mark item complete</button>
        <table data-source="api/CommonParamsLMS/GetLearnerCourseDetail" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"<%: Session["LOGGEDEMPID"] %>"}' data-columns="COURSE_ID,COURSE_NAME,DESCRIPTION,FORMATTED_PUBLISHED_DATE,COURSE_END_DATE_DISPLAY"></table>
        <table data-source="api/CommonParamsLMS/GetAgentCourseModule" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"<%: Session["LOGGEDEMPID"] %>"}' data-columns="MODULE_MAIN_ID,MODULE_NAME,PROGRESS_DETAIL"></table>
        <table data-source="api/CommonParamsLMS/GetLearnerCompletionPercentage" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"<%: Session["LOGGEDEMPID"] %>"}'></table>
        <table data-source="api/CommonParamsLMS/GetCourseNotes" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}'></table>
    </div>
</asp:Content>
