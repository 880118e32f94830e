<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AMRegionViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.DashboardViewers.AMRegionViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.DashboardWeb" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Region Dashboard</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxDashboard ID="ASPxRegionDashboard" runat="server" OnConfigureDataConnection="ASPxRegionDashboard_ConfigureDataConnection" />
    </form>
</body>
</html>
