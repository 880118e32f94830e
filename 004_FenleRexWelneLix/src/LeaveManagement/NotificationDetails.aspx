<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="NotificationDetails.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.NotificationDetails" Title="Notification Details" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Notification Details</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="LOGGED_USER" value="<%: Session["LOGGEDEMPID"] %>" />
            <label>Notification <input type="text" name="NOTIFICATION_ID" /></label>
            <label>Request <input type="text" name="APPLC_ID" /></label>
            <label>Type <input type="text" name="APP_TYPE" /></label>
            <label>Notification type <input type="text" name="NOTF_TYPEID" /></label>
            <label>From employee <input type="text" name="FROM_EMPLOYEEID" /></label>
            <label>To employee <input type="text" name="TO_EMPLOYEEID" /></label>
            <label>Leave type <input type="text" name="ABS_TYPE" /></label>
            <input type="hidden" name="ABSENCE_TYPE_ID" data-template="{ABS_TYPE}" />
            <input type="hidden" name="ABSENCE_TYPE" data-template="{ABS_TYPE}" />
            <label>Start <input type="text" name="BEGIN_DATE" /></label>
            <input type="hidden" name="START_DATE" data-template="{BEGIN_DATE}" />
            <label>End <input type="text" name="END_DATE" /></label>
            <label>Sequence <input type="number" name="CURRENT_SEQUENCE" value="1" /></label>
            <label>Remarks <input type="text" name="REMARKS" /></label>
        </fieldset>
        <button type="button" data-route="api/Notifications/GetNotificationDetails" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{NOTIFICATION_ID}","p2":"{NOTF_TYPEID}","p3":"{APPLC_ID}","p4":"{APP_TYPE}"}' data-target="#details">Details</button>
        <button type="button" data-route="api/Notifications/GetSupervisorDetail" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{APPLC_ID}","p2":"{APP_TYPE}"}' data-target="#details">Approvers</button>
        <button type="button" data-route="api/Notifications/SubmitCustomData">Approve leave</button>
        <button type="button" data-route="api/Notifications/RejectRequest">Reject leave</button>
        <button type="button" data-route="api/Notifications/ApproveLoanRequest">Approve loan</button>
        <button type="button" data-route="api/Notifications/RejectLoanRequest">Reject loan</button>
        <button type="button" data-route="api/Notifications/SubmitInfoNotificationData">Mark as read</button>
        <table id="details"></table>
    </div>
</asp:Content>
