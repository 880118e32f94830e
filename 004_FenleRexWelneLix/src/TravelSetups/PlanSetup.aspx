<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PlanSetup.aspx.cs" Inherits="FenleRex.WelneLix.TravelSetups.PlanSetup" Title="Travel Plan Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Travel Plan Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("TRAVEL_PLAN_T") %>" />
        <input type="hidden" name="snofield" value="TP_ID" />
        <input type="hidden" name="duplicate_name_field" value="PLAN_NAME" />
        <input type="hidden" name="IncludeAuditCols" value="false" />
        <input type="hidden" name="ExtraClause" data-template="where TP_ID={TP_ID} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID}" />
        <input type="hidden" name="MapTable" value="<%: ZealEncryption.Encrypt("PLAN_BENEFIT_MAPPING_T") %>" />
        <input type="hidden" name="MapChildClass" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildPlanBenefitMapping") %>" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: Session["APP_ID"] %>" />
        <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Plan id <input type="number" name="TP_ID" data-column /></label>
            <label>Plan name <input type="text" name="PLAN_NAME" data-column /></label>
            <label>Age from <input type="number" name="AGE_FROM" data-column /></label>
            <label>Age from type <select name="AGE_FROM_TYPE" data-column><option value="Y">Years</option><option value="M">Months</option><option value="D">Days</option></select></label>
            <label>Age to <input type="number" name="AGE_TO" data-column /></label>
            <label>Geographical mapping <input type="text" name="GEOGRAPHICAL_MAPPING" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save plan</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update plan</button>
        <button type="button" data-route="api/TravelPolicy/GetPlanInformation" data-body='{"o":"{o}","p1":"{TP_ID}","p2":"{b}"}'>Show plan</button>
        <fieldset>
            <label>Benefit <select name="TRAVEL_BENEFIT_ID" data-source="api/CommonParamsTravel/GetBenefits" data-method="post" data-body='{"o":"{o}","p1":"{b}"}' data-value="TRAVEL_BENEFIT_ID" data-text="BENEFIT_DESC"></select></label>
            <label>Benefit type <input type="text" name="BENEFIT_TYPE" /></label>
            <label>Benefit limit <input type="number" step="any" name="BENEFIT_LIMIT" /></label>
            <label>Display order <input type="number" name="DISPLAY_ORDER" /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure" data-body='{"TableName":"{MapTable}","child_class":"{MapChildClass}","snofield":"PB_MAP_ID","IncludeAuditCols":false,"Columns":["ORG_ID","BRANCH_ID","PB_MAP_ID","TP_ID","TRAVEL_BENEFIT_ID","BENEFIT_TYPE","BENEFIT_LIMIT","DISPLAY_ORDER"],"Values":["{ORG_ID}","{BRANCH_ID}","","{TP_ID}","{TRAVEL_BENEFIT_ID}","{BENEFIT_TYPE}","{BENEFIT_LIMIT}","{DISPLAY_ORDER}"]}'>Add benefit to plan</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AgentAuthority/GetPlans/{ORG_ID}/{BRANCH_ID}" data-columns="TP_ID,PLAN_NAME"></table>
        <table data-source="api/CommonParamsTravel/CustomPlanBenefitQuery" data-method="post" data-body='{"o":"{o}","a":"{a}","b":"{b}","p1":"{TP_ID}"}' data-columns="PB_MAP_ID,TP_ID,TRAVEL_BENEFIT_ID,BENEFIT_DESC,BENEFIT_TYPE,BENEFIT_LIMIT,DISPLAY_ORDER"></table>
        <table data-source="api/TravelPolicy/CustomQueryTravelPlanPrice" data-method="post" data-body='{"o":"{o}","a":"{a}","b":"{b}","p1":"{TP_ID}"}'></table>
    </div>
</asp:Content>
