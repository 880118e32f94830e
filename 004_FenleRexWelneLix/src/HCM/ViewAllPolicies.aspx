<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ViewAllPolicies.aspx.cs" Inherits="FenleRex.WelneLix.HCM.ViewAllPolicies" Title="All Policies" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">All Policies</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="AppId" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <fieldset>
            <label>Policy file name <input type="text" name="FileName" /></label>
            <label>Employee number <input type="text" name="EmployeeNO" /></label>
        </fieldset>
        <button type="button" data-route="api/EmployeeSetup/DownloadAttachment?FileName={FileName}&EmployeeNO={EmployeeNO}" data-method="get">Download attachment</button>
        <table data-source="api/EmployeeSetup/{OrgId}/GetPolicyMappingData/{AppId}" data-columns="CODE,POLICY_NAME,GRADES,POSITIONS"></table>
    </div>
</asp:Content>
