<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AuthorityDelegation.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.AuthorityDelegation" Title="Authority Delegation" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Authority Delegation</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LM_AUTH_DEL_T") %>" />
        <input type="hidden" name="ExtraClause" data-template="where FROM_EMP={FROM_EMP} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="FROM_DATE,TO_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>From employee <select name="FROM_EMP" data-column data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>To employee <select name="TO_EMP" data-column data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>From date (dd/mm/yyyy) <input type="text" name="FROM_DATE" data-column /></label>
            <label>To date (dd/mm/yyyy) <input type="text" name="TO_DATE" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AuthorityDelegation/GetGridData" data-method="post" data-columns="FRM_EMP_FULLNAME,TO_EMP_FULLNAME,FROM_DATE,TO_DATE"></table>
    </div>
</asp:Content>
