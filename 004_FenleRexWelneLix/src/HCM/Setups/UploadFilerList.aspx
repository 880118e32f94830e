<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UploadFilerList.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.UploadFilerList" Title="Upload Filer List" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Upload Filer List</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" data-template="{PAYROLL_ID}" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("Upload_filer_l_Payload_T") %>" />
        <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceUploadFilerSetup") %>" />
        <input type="hidden" name="snofield" value="UPLOAD_FILER_ID" />
        <input type="hidden" name="ExtraClause" data-template="where UPLOAD_FILER_ID={UPLOAD_FILER_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="UPLOAD_FILER_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Payroll <select name="PAYROLL_ID" data-column data-source="api/CommonParamsHRMS/GetPayroll" data-method="post" data-value="PAYROLLCALANDERID" data-text="NAME"></select></label>
            <label>Pay period <select name="PAYROLL_PERIOD_ID" data-column data-source="api/Payroll/GetPaytimePeriod?c={PAYROLL_ID}" data-method="post" data-value="PAYPERIODSDATESID" data-text="PERIODNAME"></select></label>
            <label>CNIC <input type="text" name="CNIC" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/EmployeeSetup/GetCustomQueryForUploadFiler" data-method="post" data-columns="UPLOAD_FILER_ID,CNIC,PAYROLL_ID,PAYROLL_PERIOD_ID,EMPLOYEENUMBER,EMPLOYEENAME"></table>
    </div>
</asp:Content>
