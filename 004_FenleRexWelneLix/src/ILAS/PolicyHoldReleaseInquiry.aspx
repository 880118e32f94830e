<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PolicyHoldReleaseInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.PolicyHoldReleaseInquiry" Title="Policy Hold / Release Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Hold / Release Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date / Process id <input type="text" name="p1" /></label>
            <label>To Date <input type="text" name="p2" /></label>
            <label>Process id <input type="text" name="p3" /></label>
        </fieldset>
        <button type="button" data-route="api/PolicyHoldRelease/GetPolicyRecord" data-target="#detail">Get Policy Record</button>
        <button type="button" data-route="api/PolicyHoldRelease/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/PolicyHoldRelease/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
