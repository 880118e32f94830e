<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AssetSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.AssetSetup" Title="Asset Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Asset Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("HR_ASSET_T") %>" />
        <input type="hidden" name="snofield" value="ASSET_ID" />
        <input type="hidden" name="ExtraClause" data-template="where ASSET_ID={ASSET_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="duplicate_name_field" value="ASSET_NAME" />
        <fieldset>
            <input type="hidden" name="ASSET_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Asset name <input type="text" name="ASSET_NAME" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsHRMS/GetAssets" data-method="post" data-columns="ASSET_ID,ASSET_NAME"></table>
    </div>
    <div data-screen>
        <h3>Assets allocated to an employee</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Employee <select name="p1" data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        <table data-source="api/EmployeeSetup/CustomQueryAssetAllocation?e={p1}" data-method="post"></table>
    </div>
</asp:Content>
