<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ElementEligibilitySetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.ElementEligibilitySetup" Title="Element Eligibility Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Element Eligibility Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("ElementEligibility") %>" />
        <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildElementEligibility") %>" />
        <input type="hidden" name="snofield" value="ElementEligibilityID" />
        <input type="hidden" name="ExtraClause" data-template="where ElementEligibilityID={ElementEligibilityID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="ElementEligibilityID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Element <select name="ElementID" data-column data-source="api/CommonParamsHRMS/GetElements" data-method="post" data-value="ELEMENTID" data-text="ELEMENTNAME"></select></label>
            <label>Organization ids (comma separated) <input type="text" name="OrganizationIDs" data-column /></label>
            <label>Location ids <input type="text" name="LocationIDs" data-column /></label>
            <label>Grade ids <input type="text" name="GradeIDs" data-column /></label>
            <label>Payroll ids <input type="text" name="PayrollIDs" data-column /></label>
            <label>Only confirmed employees <select name="EMPLOYEE_CONFIRMATION" data-column><option value="N">No</option><option value="Y">Yes</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <h4>Organizations</h4>
        <table data-source="api/CommonParamsHRMS/GetOrganization" data-method="post"></table>
        <h4>Payrolls</h4>
        <table data-source="api/CommonParamsHRMS/GetPayroll" data-method="post"></table>
    </div>
</asp:Content>
