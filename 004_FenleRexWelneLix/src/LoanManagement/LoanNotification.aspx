<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="LoanNotification.aspx.cs" Inherits="FenleRex.WelneLix.LoanManagement.LoanNotification" Title="Loan Notifications" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Loan Notifications</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="LOGGED_USER" value="<%: Session["LOGGEDEMPID"] %>" />
            <label>Notification <input type="text" name="NOTIFICATION_ID" readonly /></label>
            <label>Request <input type="text" name="APPLC_ID" readonly /></label>
            <label>Type <input type="text" name="APP_TYPE" readonly /></label>
            <label>Notification type <input type="text" name="NOTF_TYPEID" readonly /></label>
            <label>From employee <input type="text" name="FROM_EMPLOYEEID" readonly /></label>
            <label>To employee <input type="text" name="TO_EMPLOYEEID" readonly /></label>
            <label>Leave type <input type="text" name="ABS_TYPE" readonly /></label>
            <input type="hidden" name="ABSENCE_TYPE_ID" data-template="{ABS_TYPE}" />
            <input type="hidden" name="ABSENCE_TYPE" data-template="{ABS_TYPE}" />
            <label>Start <input type="text" name="BEGIN_DATE" readonly /></label>
            <input type="hidden" name="START_DATE" data-template="{BEGIN_DATE}" />
            <label>End <input type="text" name="END_DATE" readonly /></label>
            <label>Sequence <input type="number" name="CURRENT_SEQUENCE" value="1" /></label>
            <label>Remarks <input type="text" name="REMARKS" /></label>
        </fieldset>
        <button type="button" data-route="api/Notifications/ApproveLoanRequest">Approve loan</button>
        <button type="button" data-route="api/Notifications/RejectLoanRequest">Reject loan</button>
        <button type="button" data-route="api/Notifications/SubmitInfoNotificationData">Mark as read</button>
        <table data-source="api/Notifications/GetGridData" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"<%: Session["LOGGEDEMPID"] %>"}' data-columns="NOTIFICATION_ID,APP_TYPE,SUBJECT,NEW_EMP_NAME,BEGIN_DATE,END_DATE,APRVL_STATUS_DESC,STATUS"></table>
    </div>
</asp:Content>
