<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CompetencyTemplate.aspx.cs" Inherits="FenleRex.WelneLix.CompetencyTemplate.CompetencyTemplate" Title="Competency Template" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Competency Template</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("HR_COMPETENCY_TEMPLATE_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildCompetencyTemplate") %>" />
        <input type="hidden" name="snofield" value="COMPETENCY_ID" />
        <input type="hidden" name="duplicate_name_field" value="COMPETENCY_NAME" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="CompetencyTemplate" />
        <input type="hidden" name="ExtraClause" data-template="where COMPETENCY_ID={COMPETENCY_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="COMPETENCY_ID" data-column />
            <label>Name <input type="text" name="COMPETENCY_NAME" data-column /></label>
            <label>Rating scale <select name="COMPETENCY_RATING_SCALE" data-column data-source="api/CompetencyTemplate/GetRatingScalesForDisplay?o=<%: Session["ORG_ID"] %>" data-value="CODE" data-text="DESCRIPTION"></select></label>
            <label>Rate formula <select name="COMPETENCY_RATE_FORMULA" data-column data-source="api/ObjectiveTemplate/GetRateFormulaForDisplay" data-value="CODE" data-text="DESCRIPTION"></select></label>
            <label>Status <select name="COMPETENCY_STATUS" data-column><option value="1">Active</option><option value="2">In-Active</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Delete this template?">Delete</button>
        <table data-source="api/CompetencyTemplate/GetDataForTable?o=<%: Session["ORG_ID"] %>"></table>
    </div>
</asp:Content>
