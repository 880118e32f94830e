<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="CNICInquiry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.CNICInquiry" Title="CNIC Inquiry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">CNIC Inquiry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Doc Type <input type="text" name="p1" /></label>
            <label>Branch Id <input type="text" name="p2" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code <input type="text" name="p3" /></label>
            <label>App Id <input type="text" name="p4" value="13" /></label>
            <label>Takaful Type <input type="text" name="p5" /></label>
            <label>Submit Tag <input type="text" name="p6" /></label>
            <label>Base Doc Number <input type="text" name="p7" /></label>
            <label>Ref No <input type="text" name="p8" /></label>
            <label>Name1 <input type="text" name="p9" /></label>
            <label>Cnic <input type="text" name="p10" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" /></label>
            <label>Is From Decision Update <input type="text" name="p14" /></label>
            <label>Partner Id <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Status <input type="text" name="p17" /></label>
            <label>From Date Submit <input type="text" name="p18" /></label>
            <label>To Date Submit <input type="text" name="p19" /></label>
            <label>Reference Key <input type="text" name="p20" /></label>
            <label>Doc No <input type="text" name="p21" /></label>
            <label>From Date <input type="text" name="p22" /></label>
            <label>To Date <input type="text" name="p23" /></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/CNICInquiry/GetLookUp" data-target="#list">Search</button>
        <table id="list"></table>
    </div>
</asp:Content>
