<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LifeDisabilityPendingClaimsReport.aspx.cs" Inherits="FenleRex.WelneLix.Reports.LifeDisabilityPendingClaimsReport.LifeDisabilityPendingClaimsReport" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Life and Disability Pending Claims Report</title>
</head>
<body>
    <form id="form2" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
