<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ManageAppraisal.aspx.cs" Inherits="FenleRex.WelneLix.HCM.ManagerAppraisal" Title="Manage Appraisal" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Manage Appraisal</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="org_id" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="app_id" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <fieldset>
            <label>User id <input type="text" name="user_id" /></label>
            <label>Employee plan id <input type="text" name="EMPLOYEE_PLAN_ID" /></label>
            <label>Objective id <input type="text" name="OBJECTIVE_ID" /></label>
            <label>Objective <input type="text" name="NAME" /></label>
            <label>Category <input type="text" name="CATEGORY" /></label>
            <label>Priority <input type="text" name="PRIORITY" /></label>
            <label>KPI <input type="text" name="KPI" /></label>
            <label>Details <input type="text" name="DETAILS" /></label>
            <label>Weightage <input type="text" name="WEIGHTAGE" /></label>
            <label>Start date <input type="text" name="START_DATE" /></label>
            <label>Target completion date <input type="text" name="TARGET_COMPLETION_DATE" /></label>
            <label>Completion % <input type="text" name="COMPLETION_PERCENTAGE" /></label>
        </fieldset>
        <button type="button" data-route="api/ManagerAppraisal/UpdateObjective">Update objective</button>
        <button type="button" data-route="api/ManagerAppraisal/SubmitAppraisal/{org_id}/{EMPLOYEE_PLAN_ID}/{user_id}" data-confirm="Submit this appraisal?">Submit appraisal</button>
        <button type="button" data-route="api/ManagerAppraisal/GetPlanStatus" data-method="get" data-target="#status">Plan status</button>
        <button type="button" data-route="api/ManagerAppraisal/GetObjectivesViaID/{OBJECTIVE_ID}/{org_id}/{EMPLOYEE_PLAN_ID}/{user_id}" data-method="get" data-target="#objectives">Objectives of the plan</button>
        <h4>Subordinates</h4>
        <table data-source="api/ManagerAppraisal/GetEmployeeSubordinates/{o}"></table>
        <h4>Plan templates</h4>
        <table data-source="api/ManagerAppraisal/GetPlanTemplates?o={o}"></table>
        <h4>Counts</h4>
        <table data-source="api/ManagerAppraisal/CountTableValues?o={o}"></table>
        <h4>Plan status</h4>
        <table id="status"></table>
        <h4>Objectives</h4>
        <table id="objectives"></table>
    </div>
</asp:Content>
