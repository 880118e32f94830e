<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ElementSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.ElementSetup" Title="Element Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Element Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("PayElements") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceElementSetup") %>" />
        <input type="hidden" name="snofield" value="ElementID" />
        <input type="hidden" name="ExtraClause" data-template="where ElementID={ElementID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="ElementID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Element name <input type="text" name="ElementName" data-column /></label>
            <label>Reporting name <input type="text" name="ReportingName" data-column /></label>
            <label>Classification <select name="Classification" data-column><option value="1">Earning</option><option value="2">Deduction</option><option value="3">Information</option></select></label>
            <label>Gross element <select name="GrossElement" data-column><option value="1">Yes</option><option value="0">No</option></select></label>
            <label>Recurring element <select name="RecurringElement" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Override value <select name="OverrideValue" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Processing priority <input type="number" name="ProcessingPeriority" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsHRMS/GetElements" data-method="post" data-columns="ELEMENTID,ELEMENTNAME,REPORTINGNAME,CLASSIFICATION,GROSSELEMENT,RECURRINGELEMENT,PROCESSINGPERIORITY"></table>
    </div>
</asp:Content>
