<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AMAgentViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.DashboardViewers.AMAgentViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.DashboardWeb" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Agent Dashboard</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxDashboard ID="ASPxAgentDashboard" runat="server" OnConfigureDataConnection="ASPxAgentDashboard_ConfigureDataConnection" />
    </form>
</body>
</html>
