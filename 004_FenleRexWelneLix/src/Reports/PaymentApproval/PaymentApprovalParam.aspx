<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PaymentApprovalParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PaymentApproval.PaymentApprovalParam" Title="Payment Approval" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Payment Approval</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Payment <input type="text" name="PAYMENT" value="All" /></label>
            <label>Settlement type <input type="text" name="SETTLEMENT" value="All" /></label>
            <label>Membership no <input type="text" name="MEMBERSHIP_NO" value="All" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd-MMM-yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd-MMM-yyyy" /></label>
            <label>Status <input type="text" name="STATUS" value="All" /></label>
            <label>Agency <input type="text" name="AGENCY" /></label>
        </fieldset>
        <button type="button" data-open="Reports/PaymentApproval/PaymentApproval.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
