<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CourseNoteSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.CourseNoteSetup" Title="Course Notes" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Course Notes</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LMS_COURSE_NOTE_T") %>" />
        <input type="hidden" name="snofield" value="NOTE_ID" />
        <input type="hidden" name="ExtraClause" data-template="where NOTE_ID={NOTE_ID} and COURSE_ID={COURSE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="NOTE_ID" data-column />
            <label>Course <select name="COURSE_ID" data-column data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Title <input type="text" name="NOTE_TITLE" data-column /></label>
            <label>Note <textarea name="NOTE_DESCRIPTION" data-column></textarea></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsLMS/GetCourseNotes" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}"}'></table>
    </div>
</asp:Content>
