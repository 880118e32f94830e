<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="Events.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Events" Title="Events" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Events</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="EmployeeIDSelf" value="<%: Session["LOGGEDEMPID"] %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("MY_EVENTS_T") %>" />
        <input type="hidden" name="snofield" value="EVENT_ID" />
        <input type="hidden" name="ExtraClause" data-template="where EVENT_ID={EVENT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="datefields" value="DATE_FROM,DATE_TO" />
        <fieldset>
            <input type="hidden" name="EVENT_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" data-column value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
            <label>Employee <select name="EMPLOYEE_ID" data-column data-source="api/CommonParamsHRMS/GetAllEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
            <label>Event <input type="text" name="EVENT_NAME" data-column /></label>
            <label>Description <input type="text" name="DESCRIPTION" data-column /></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="DATE_FROM" data-column /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="DATE_TO" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AnnouncementAndMapping/GetDataForEventTile?o={o}&EmployeeID={EMPLOYEE_ID}"></table>
    </div>
</asp:Content>
