<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LMSReport.aspx.cs" Inherits="FenleRex.WelneLix.LMS.LMSReport" Title="LMS Report" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">LMS Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Course <select name="p1" data-source="api/CommonParamsLMS/GetCourses" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="COURSE_ID" data-text="COURSE_NAME"></select></label>
            <label>Learner <input type="text" name="p2" /></label>
        </fieldset>
        <button type="button" data-route="api/CommonParamsLMS/GetLMSReport" data-target="#report">Show</button>
        <button type="button" data-route="api/CommonParamsLMS/GetEmployeeTrainingHistory" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{p2}"}' data-target="#report">Training history</button>
        <table id="report"></table>
    </div>
</asp:Content>
