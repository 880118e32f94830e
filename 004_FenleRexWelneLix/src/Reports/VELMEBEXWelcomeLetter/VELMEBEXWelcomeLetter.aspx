<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VELMEBEXWelcomeLetter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.VELMEBEXWelcomeLetter.Welcome_Letter" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>VELMEBEX Welcome Letter</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
