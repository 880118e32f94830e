<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BulkPROR_Parameter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BulkPrintingPROR.BulkPROR_Parameter" Title="Bulk Printing PR / OR" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bulk Printing PR / OR</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Branch <input type="text" name="BranchId" /></label>
            <label>Application <input type="text" name="ApplicationId" /></label>
            <label>Receipt numbers (comma separated) <input type="text" name="BulkData" /></label>
            <label>Receipt <select name="OR"><option value="Y">Official</option><option value="GL">Provisional</option></select></label>
        </fieldset>
        <button type="button" data-open="Reports/BulkPrintingPROR/BulkPROR.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
