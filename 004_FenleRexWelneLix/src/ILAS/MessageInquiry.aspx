<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="MessageInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.MessageInquiry" Title="SMS and E-mail Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">SMS and E-mail Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date <input type="text" name="p1" /></label>
            <label>To Date <input type="text" name="p2" /></label>
            <label>Is Voucher Date Selected <select name="p3"><option value="false">Any date</option><option value="true">Between the dates</option></select></label>
            <label>Status <select name="p4"><option value="R">Released</option><option value="H">On hold</option></select></label>
            <label>Group Code <input type="text" name="p5" /></label>
            <label>Category Code <input type="text" name="p6" /></label>
            <label>Event Code <input type="text" name="p7" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
        </fieldset>
        <button type="button" data-route="api/SMSEMAILInquiry/GetEmailLookUp" data-target="#detail">Get Email Look Up</button>
        <button type="button" data-route="api/SMSEMAILInquiry/ReleaseMessage">Release Message</button>
        <button type="button" data-route="api/SMSEMAILInquiry/ReleaseEmail">Release Email</button>
        <button type="button" data-route="api/SMSEMAILInquiry/RejectMessage">Reject Message</button>
        <button type="button" data-route="api/SMSEMAILInquiry/RejectEmail">Reject Email</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/SMSEMAILInquiry/GetSMSLookUp" data-target="#list">Search</button>
        <table id="list"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
