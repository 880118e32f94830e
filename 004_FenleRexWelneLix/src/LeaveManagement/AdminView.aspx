<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AdminView.aspx.cs" Inherits="FenleRex.WelneLix.LeaveManagement.AdminView" Title="Admin View" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Admin View</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Year <input type="number" name="p1" /></label>
        </fieldset>
        <button type="button" data-route="api/LeaveCount/GetLeaveBalance" data-target="#balance">Leave balances</button>
        <table id="balance"></table>
        <table data-source="api/LeaveRequest/GetGridData" data-method="post" data-columns="LEAV_REQ_ID,EMPLOYEE_ID,ABS_TYPE,START_DATE,END_DATE,DURATION,APROVAL_STATUS"></table>
    </div>
</asp:Content>
