<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ExecutiveDashboardViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.DashboardViewers.ExecutiveDashboardViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.DashboardWeb" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Executive Dashboard</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxDashboard ID="ASPxExecutiveDashboard" runat="server" OnConfigureDataConnection="ASPxExecutiveDashboard_ConfigureDataConnection" />
    </form>
</body>
</html>
