<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MedicalBRGL_Param.aspx.cs" Inherits="FenleRex.WelneLix.Reports.MedicalBillingReportGL.MedicalBRGL_Param" Title="Medical Billing Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Medical Billing Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Hospital code <input type="text" name="HospitalId" /></label>
            <label>Hospital name <input type="text" name="HospitalName" /></label>
            <label>Commencement from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Commencement to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/MedicalBillingReportGL/MedicalBillingReportGL.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
