<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ILPolicyLapseInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.ILPolicyLapseInquiry" Title="Policy Lapse Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Lapse Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date <input type="text" name="p1" /></label>
            <label>To Date <input type="text" name="p2" /></label>
            <label>Status <select name="p3" data-source="api/CommonParamsILAS/GetDocStatuses" data-method="post" data-value="STATUS_CODE" data-text="STATUS_DESC"></select></label>
            <label>Doc No <input type="text" name="p4" /></label>
            <label>Cnic <input type="text" name="p5" /></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/ILPolicyLapseInquiry/GetLookUp" data-target="#list">Search</button>
        <table id="list"></table>
    </div>
</asp:Content>
