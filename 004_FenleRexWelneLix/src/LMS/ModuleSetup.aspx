<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ModuleSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.ModuleSetup" Title="Module Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Module Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LMS_COURSE_MODULE_MAIN_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildCourseModuleMain") %>" />
        <input type="hidden" name="snofield" value="MODULE_MAIN_ID" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="ModuleSetup" />
        <input type="hidden" name="ExtraClause" data-template="where MODULE_MAIN_ID={MODULE_MAIN_ID} and COURSE_ID={COURSE_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="MODULELOCKDATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="MODULE_MAIN_ID" data-column />
            <label>Course <select name="COURSE_ID" data-column data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Module name <input type="text" name="MODULE_NAME" data-column /></label>
            <label>Display order <input type="number" name="DISPLAY_ORDER" data-column /></label>
            <label>Lock <select name="MODULE_LOCK" data-column><option value="U">Unlocked</option><option value="D">Until a date</option><option value="P">Until the previous module is done</option></select></label>
            <label>Lock date (dd/mm/yyyy) <input type="text" name="MODULELOCKDATE" data-column /></label>
            <label>Previous module <input type="number" name="PARENT_MAIN_MODULE_ID" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Delete this module?">Delete</button>
        <table data-source="api/CommonParamsLMS/GetAgentCourseModule" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{COURSE_ID}","p2":"0"}' data-columns="MODULE_MAIN_ID,MODULE_NAME,DISPLAY_ORDER,MODULE_LOCK,PROGRESS_DETAIL"></table>
    </div>
</asp:Content>
