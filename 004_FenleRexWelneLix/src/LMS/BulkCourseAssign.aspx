<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BulkCourseAssign.aspx.cs" Inherits="FenleRex.WelneLix.LMS.BulkCourseAssign" Title="Bulk Course Assignment" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bulk Course Assignment</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Courses <select multiple name="COURSES" data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Learners <select multiple name="PERSONS" data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Course ids (comma separated) <input type="text" name="p1" /></label>
            <label>Learner ids (comma separated) <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/CommonParamsLMS/BulkAssignCourse">Assign</button>
        <fieldset>
            <label>Assignment workbook <input type="file" name="file" /></label>
            <button type="button" data-route="api/CommonParamsLMS/UploadExcel?OrgId=<%: Session["ORG_ID"] %>&amp;ass=Y">Upload assignments</button>
        </fieldset>
    </div>
</asp:Content>
