<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BillDetailParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BillDetailStatement.BillDetailParam" Title="Bill Detail Statement" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bill Detail Statement</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Master reference <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" /></label>
            <label>Endorsement no <input type="text" name="EndorsementNo" value="All" /></label>
            <label>Branch <input type="text" name="Branch" value="0" /></label>
            <label>Branch name <input type="text" name="BranchName" /></label>
            <label>Item no <input type="text" name="ItemNo" value="0" /></label>
            <label>Date from <input type="text" name="DateFrom" placeholder="dd/MM/yyyy" /></label>
            <label>Date to <input type="text" name="DateTo" placeholder="dd/MM/yyyy" /></label>
            <input type="hidden" name="ReportParam" value="BillDetail" />
        </fieldset>
        <button type="button" data-open="Reports/BillDetailStatement/GroupLifeBillSupport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
