<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="EndEmployment.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.EndEmployment" Title="End Employment" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">End Employment</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("EndEmployment") %>" />
        <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildEndEmployment") %>" />
        <input type="hidden" name="snofield" value="EndEmploymentID" />
        <input type="hidden" name="ExtraClause" data-template="where EndEmploymentID={EndEmploymentID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="datefields" value="NotifyDate,LastDate" />
        <fieldset>
            <input type="hidden" name="EndEmploymentID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Employee <select name="EmployeeID" data-column data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Notify date (dd/mm/yyyy) <input type="text" name="NotifyDate" data-column /></label>
            <label>Last date (dd/mm/yyyy) <input type="text" name="LastDate" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/EmployeeSetup/RestoreEmployment/{ORG_ID}/{EmployeeID}">Restore employment</button>
        <table data-source="api/EmployeeSetup/GetEndEmployment" data-method="post" data-columns="ENDEMPLOYMENTID,EMPLOYEEID,EMPLOYEENAME,NOTIFYDATE_DISP,LASTDATE_DISP"></table>
    </div>
</asp:Content>
