<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VoucherEntryReport.aspx.cs" Inherits="FenleRex.WelneLix.GLAPP.VoucherEntryReport" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Voucher Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <div data-screen>
            <h3>Voucher Report</h3>
            <div data-message></div>
            <input type="hidden" name="p1" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="p2" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="p6" value="8" />
            <label>Voucher type <input type="text" name="p3" /></label>
            <label>Fiscal year <input type="number" name="p4" /></label>
            <label>Voucher no <input type="text" name="p5" /></label>
            <button type="button" data-route="api/VoucherEntry/GetPDFData" data-target="#voucher">Show</button>
            <table id="voucher"></table>
        </div>
    </form>
    <script src="<%: ResolveUrl("~/Scripts/screen.js") %>"></script>
</body>
</html>
