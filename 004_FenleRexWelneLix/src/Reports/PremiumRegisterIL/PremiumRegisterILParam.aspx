<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PremiumRegisterILParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PremiumRegisterIL.PremiumRegisterILParam" Title="Premium Register IL" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Premium Register IL</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Status <input type="text" name="Status" value="All" /></label>
            <label>Membership no <input type="text" name="MembershipNo" value="ALL" /></label>
            <label>Country <input type="text" name="Country_Code" /></label>
            <label>State <input type="text" name="STATE_NAME" /></label>
            <label>City <input type="text" name="CITY_NAME" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PremiumRegisterIL/PremiumRegisterIL.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
