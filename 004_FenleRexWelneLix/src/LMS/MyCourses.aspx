<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MyCourses.aspx.cs" Inherits="FenleRex.WelneLix.LMS.MyCourses" Title="My Courses" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">My Courses</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" value="<%: Session["LOGGEDEMPID"] %>" />
        <fieldset>
            <label>Course <input type="text" name="COURSE_ID" readonly /></label>
        </fieldset>
        <button type="button" data-route="api/CommonParamsLMS/RequestForEnroll" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"<%: Session["LOGGEDEMPID"] %>"}'>Request enrolment</button>
        <h4>My courses</h4>
        <table data-source="api/CommonParamsLMS/CustomQueryForMyCourses" data-method="post" data-columns="COURSE_ID,COURSE_CODE,COURSE_NAME,DESCRIPTION,COURSE_END_DATE"></table>
        <h4>Other courses</h4>
        <table data-source="api/CommonParamsLMS/GetOtherCourses" data-method="post" data-columns="COURSE_ID,COURSE_CODE,COURSE_NAME,REQUEST_SENT"></table>
    </div>
</asp:Content>
