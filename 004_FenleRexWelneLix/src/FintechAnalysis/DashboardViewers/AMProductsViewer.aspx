<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AMProductsViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.DashboardViewers.AMProductsViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.DashboardWeb" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Product Dashboard</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxDashboard ID="ASPxProductDashboard" runat="server" OnConfigureDataConnection="ASPxProductDashboard_ConfigureDataConnection" />
    </form>
</body>
</html>
