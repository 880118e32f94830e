<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaymentAuthorizationMethodIL.aspx.cs" Inherits="FenleRex.WelneLix.Reports.PaymentAuthorizationMethodIL.PaymentAuthorizationMethodIL" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Payment Authorization Method (IL)</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
