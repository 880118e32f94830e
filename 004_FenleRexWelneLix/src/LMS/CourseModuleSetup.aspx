<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CourseModuleSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.CourseModuleSetup" Title="Course Module Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Course Module Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LMS_COURSE_MODULE_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildCourseModule") %>" />
        <input type="hidden" name="snofield" value="MODULE_ID" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="CourseModuleSetup" />
        <input type="hidden" name="ExtraClause" data-template="where MODULE_ID={MODULE_ID} and COURSE_ID={COURSE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="MODULELOCKDATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="28" />
        <fieldset>
            <input type="hidden" name="MODULE_ID" data-column />
            <label>Course <select name="COURSE_ID" data-column data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Module <input type="number" name="MODULE_MAIN_ID" data-column /></label>
            <label>Name <input type="text" name="MODULE_NAME" data-column /></label>
            <label>Type <select name="MODULE_TYPE" data-column data-source="api/CommonParamsLMS/GetModuleType" data-method="post" data-value="MODULE_TYPE_ID" data-text="MODULE_TYPE"></select></label>
            <label>Duration <input type="number" name="DURATION" data-column /></label>
            <label>Duration type <select name="DURATION_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"28","p3":"Duration Type"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Video URL <input type="text" name="EMBEDDED_VIDEO_URL" data-column /></label>
            <label>Pass percentage <input type="number" name="PERCENTAGE" data-column /></label>
            <label>Lock <select name="MODULE_LOCK" data-column><option value="U">Unlocked</option><option value="D">Until a date</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Delete this item?">Delete</button>
        <table data-source="api/CommonParamsLMS/CustomQueryCourseModule" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","a":"28","p1":"{COURSE_ID}"}' data-columns="MODULE_ID,MODULE_MAIN_ID,MODULE_NAME,MODULE_TYPE_DESC,DURATION_DESC,PERCENTAGE"></table>
    </div>
</asp:Content>
