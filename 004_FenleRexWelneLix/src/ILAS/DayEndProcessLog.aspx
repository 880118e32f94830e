<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DayEndProcessLog.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.DayEndProcessLog" Title="Day End Process Log" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Day End Process Log</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date / Branch Id <input type="text" name="p1" /></label>
            <label>To Date / App Id <input type="text" name="p2" /></label>
            <label>Is Voucher Date Selected / Accounting Type <input type="text" name="p3" /></label>
            <label>Posting Date <input type="text" name="p4" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p6 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
            <label>p8 <input type="text" name="p8" /></label>
            <label>p9 <input type="text" name="p9" /></label>
            <label>p10 <input type="text" name="p10" /></label>
            <label>p11 <input type="text" name="p11" /></label>
            <label>p12 <input type="text" name="p12" /></label>
            <label>s <input type="text" name="s" /></label>
            <label>e <input type="text" name="e" /></label>
            <label>e2 <input type="text" name="e2" /></label>
        </fieldset>
        <button type="button" data-route="api/DocHistory/GetDayEndProcessLog" data-target="#detail">Get Day End Process Log</button>
        <button type="button" data-route="api/DocHistory/GetDayEndProcessLogRenewal" data-target="#detail">Get Day End Process Log Renewal</button>
        <button type="button" data-route="api/UnitTesting/RunProcessDayEnd">Run Process Day End</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DayEndProcessLog/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
