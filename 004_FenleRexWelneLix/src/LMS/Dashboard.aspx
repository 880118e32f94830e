<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Dashboard.aspx.cs" Inherits="FenleRex.WelneLix.LMS.Dashboard" Title="LMS Dashboard" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">LMS Dashboard</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Course <select name="COURSE_ID" data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
        </fieldset>
        <table data-source="api/CommonParamsLMS/CustomQueryCourseTeam" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}' data-columns="PERSON_ID,FULLNAME,JOINING_DATE_DISPLAY,LAST_ACCESS_DATE,PERCENATAGE"></table>
        <table data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-columns="COURSE_ID,COURSE_CODE,COURSE_NAME,PUBLISH_TAG"></table>
    </div>
</asp:Content>
