<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ManagerView.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.ManagerView" Title="Manager View" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Manager View</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Employee <select name="p1" data-source="api/CommonParamsHRMS/GetEmployee" data-method="post" data-value="EMPLOYEEID" data-text="EMPLOYEENAMEFULL"></select></label>
        </fieldset>
        <button type="button" data-route="api/LeaveCount/GetLeaveRequestData" data-target="#requests">Leave requests</button>
        <button type="button" data-route="api/LeaveCount/GetLeaveTypeData" data-target="#requests">Leave types</button>
        <table id="requests"></table>
        <table data-source="api/Notifications/GetGridData" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"<%: Session["LOGGEDEMPID"] %>"}'></table>
    </div>
</asp:Content>
