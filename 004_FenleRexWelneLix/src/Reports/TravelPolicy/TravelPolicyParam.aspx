<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TravelPolicyParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TravelPolicy.TravelPolicyParam" Title="Travel Policy" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Travel Policy</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Policy number <input type="text" name="PolicyNumber" /></label>
            <label>Application <input type="text" name="AppId" /></label>
        </fieldset>
        <button type="button" data-open="Reports/TravelPolicy/TravelPolicySD.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
