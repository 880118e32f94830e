<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UserProjectReport.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaskRegister.UserProjectReport" Title="Project Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Project Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgName" value="<%: Session["ORG_ID"] %>" />
            <label>Project <select name="ProjectId" data-source="api/UserProject/GetProjects" data-method="post" data-body='{"o":"{OrgName}"}' data-value="PROJECT_ID" data-text="PROJECT_NAME"></select></label>
            <label>Application of the task setups <input type="text" name="ApplicationId" /></label>
        </fieldset>
        <button type="button" data-open="Reports/TaskRegister/ProjectReportViewer.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
