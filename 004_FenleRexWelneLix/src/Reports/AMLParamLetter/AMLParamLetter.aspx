<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="01_Report_Sample.cs" Inherits="FenleRex.WelneLix.Reports.AMLParamLetter.AMLParamLetter" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>AML Letter</title>
</head>
<body>
    <form id="form2" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
