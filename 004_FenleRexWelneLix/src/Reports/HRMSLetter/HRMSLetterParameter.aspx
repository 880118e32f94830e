<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="HRMSLetterParameter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.HRMSLetter.HRMSLetterParameter" Title="HRMS Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">HRMS Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Type of letter <select name="TypesOfLetter"><option value="1">Confirmation letter</option><option value="2">Experience letter</option><option value="3">Probation extension letter</option><option value="4">Acceptance of resignation</option></select></label>
            <label>Employee (number - name) <input type="text" name="EmployeeName" /></label>
            <label>Days <input type="text" name="Days" /></label>
            <label>Date <input type="text" name="Enter_Date" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/HRMSLetter/HRMSLetterPage.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
