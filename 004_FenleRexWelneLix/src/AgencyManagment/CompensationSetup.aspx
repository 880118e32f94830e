<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CompensationSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.CompensationSetup" Title="Compensation Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Compensation Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_COMPENSATION_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_COMPENSATION_T")) %>" />
            <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildCompensationSetup") %>" />
            <input type="hidden" name="ExtraClause" data-template="where COMPENSATION_ID={COMPENSATION_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Compensation id <input type="text" name="COMPENSATION_ID" data-column /></label>
            <label>Designation id <input type="number" name="DESIGNATION_ID" data-column /></label>
            <label>Salary type <input type="text" name="SALARY_TYPE" data-column /></label>
            <label>Monthly stipend <input type="text" name="MONTHLY_STIPEND" data-column /></label>
            <label>Monthly fuel limit <input type="number" name="MONTHLY_FUEL_LIMIT" data-column /></label>
            <label>Mobile allowance <input type="text" name="MONTHLY_MOBILE_ALLOWANCE" data-column /></label>
            <label>Sectorial allowance <input type="text" name="SECTORIAL_ALLOWANCE" data-column /></label>
            <label>Semi-annual incentive <input type="text" name="SEMI_ANNUAL_PERF_INCENTIVE" data-column /></label>
            <label>Annual life insurance <input type="text" name="ANNUAL_LIFE_INSURANCE" data-column /></label>
            <label>Car make <input type="text" name="CAR_MAKE_ID" data-column /></label>
            <label>Car model <input type="text" name="CAR_MODEL_ID" data-column /></label>
            <label>Laptop <select name="LAPTOP" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Tablet <select name="TABLET_PC" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
    </div>
</asp:Content>
