<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PolicyAndMapping.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.PolicyAndMapping" Title="Policy and Mapping" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy and Mapping</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="AppId" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("POLICY_ATTACHMENT_T") %>" />
        <input type="hidden" name="snofield" value="POLICY_ATTACHMENT_ID" />
        <input type="hidden" name="ExtraClause" data-template="where POLICY_ATTACHMENT_ID={POLICY_ATTACHMENT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="datefields" value="DATE_FROM,DATE_TO" />
        <input type="hidden" name="duplicate_name_field" value="POLICY_NAME" />
        <fieldset>
            <input type="hidden" name="POLICY_ATTACHMENT_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" data-column value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
            <label>Policy name (the uploaded file's name) <input type="text" name="POLICY_NAME" data-column /></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="DATE_FROM" data-column /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="DATE_TO" data-column /></label>
            <label>Policy document <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/EmployeeSetup/{OrgId}/UploadPolicyAttachment">Upload policy document</button>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/EmployeeSetup/{OrgId}/GetPolicyMappingData/{AppId}" data-columns="CODE,POLICY_NAME,GRADES,POSITIONS"></table>
    </div>
    <div data-screen>
        <h3>Who the policy applies to</h3>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="AppId" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("POLICY_MAPPING_T") %>" />
        <input type="hidden" name="ExtraClause" data-template="where POLICY_ATTACHMENT_ID={POLICY_ATTACHMENT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Policy <select name="POLICY_ATTACHMENT_ID" data-column data-source="api/EmployeeSetup/{OrgId}/GetPolicyMappingData/{AppId}" data-value="CODE" data-text="POLICY_NAME"></select></label>
            <label>Grade ids (comma separated) <input type="text" name="GRADES" data-column /></label>
            <label>Position ids <input type="text" name="POSITIONS" data-column /></label>
            <label>Location ids <input type="text" name="LOCATIONS" data-column /></label>
            <label>Organization ids <input type="text" name="ORGANIZATIONS" data-column /></label>
            <label>Payroll ids <input type="text" name="PAYROLLIDS" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
    </div>
</asp:Content>
