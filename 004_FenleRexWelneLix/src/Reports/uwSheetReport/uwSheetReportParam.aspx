<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="uwSheetReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.uwSheetReport.uwSheetReportParam" Title="Underwriting Sheet" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Sheet</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="Branch" value="<%: Session["BRANCH_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Master reference no <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Endorsement no <input type="text" name="EndorsementNo" value="0" /></label>
            <label>Member (name - (CNIC) - item no) <input type="text" name="ItemNo" /></label>
            <label>Height (feet) <input type="text" name="height_feet" /></label>
            <label>Height (inches) <input type="text" name="height_inches" /></label>
            <label>Weight (kg) <input type="text" name="weight_kg" /></label>
            <label>BMI <input type="text" name="bmi" /></label>
            <label>BMI remarks <input type="text" name="bmi_remarks" /></label>
        </fieldset>
        <button type="button" data-open="Reports/uwSheetReport/uwSheetReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
