<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LeavePolicy.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.LeavePolicy" Title="Leave Policy" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Leave Policy</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="APPLICATION_ID" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("LEAVE_POLICY") %>" />
        <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildLeavePolicy") %>" />
        <input type="hidden" name="snofield" value="LEAVE_POLICY_ID" />
        <input type="hidden" name="ExtraClause" data-template="where LEAVE_POLICY_ID={LEAVE_POLICY_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="datefields" value="DATE_FROM" />
        <input type="hidden" name="duplicate_name_field" value="POLICY_NAME" />
        <fieldset>
            <input type="hidden" name="LEAVE_POLICY_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" data-column value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
            <label>Policy name <input type="text" name="POLICY_NAME" data-column /></label>
            <label>Description <input type="text" name="DESCRIPTION" data-column /></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="DATE_FROM" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Delete this policy?">Delete</button>
        <h4>Leave types of the policy</h4>
        <table data-source="api/EmployeeSetup/{ORG_ID}/GetLeavePolicyMappingData/{LEAVE_POLICY_ID}"></table>
    </div>
</asp:Content>
