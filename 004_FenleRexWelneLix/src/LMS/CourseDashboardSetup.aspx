<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CourseDashboardSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.CourseDashboardSetup" Title="Course Dashboard" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Course Dashboard</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Course <select name="COURSE_ID" data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Learner <input type="text" name="PERSON_ID" /></label>
            <label>Overview <textarea name="p2"></textarea></label>
        </fieldset>
        <button type="button" data-route="api/CommonParamsLMS/UpdateOverview" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"{p2}"}'>Save overview</button>
        <button type="button" data-route="api/CommonParamsLMS/GetTeamProgress" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"{PERSON_ID}"}' data-target="#progress">Learner progress</button>
        <table id="progress"></table>
        <table data-source="api/CommonParamsLMS/GetCourseDetail" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"<%: Session["USERNAME"] %>"}'></table>
        <table data-source="api/CommonParamsLMS/CustomQueryCourseModule" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","a":"28","p1":"{COURSE_ID}"}' data-columns="MODULE_ID,MODULE_MAIN_ID,MODULE_NAME,MODULE_TYPE_DESC,DURATION_DESC"></table>
    </div>
</asp:Content>
