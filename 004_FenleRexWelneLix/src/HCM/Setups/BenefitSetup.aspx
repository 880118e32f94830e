<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BenefitSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.BenefitSetup" Title="Benefit Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Benefit Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("HR_BENEFITS_T") %>" />
        <input type="hidden" name="snofield" value="BENEFIT_ID" />
        <input type="hidden" name="ExtraClause" data-template="where BENEFIT_ID={BENEFIT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="duplicate_name_field" value="BENEFIT_NAME" />
        <fieldset>
            <input type="hidden" name="BENEFIT_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Benefit name <input type="text" name="BENEFIT_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsHRMS/GetBenefits" data-method="post" data-columns="BENEFIT_ID,BENEFIT_NAME"></table>
    </div>
    <div data-screen>
        <h3>Benefits allocated to an employee</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Employee <select name="p1" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <table data-source="api/EmployeeSetup/CustomQueryBenefitAllocation?e={p1}" data-method="post"></table>
    </div>
</asp:Content>
