<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskPercentage.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaskPercentageReport.TaskPercentage" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Task Percentage Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
