<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ILBussinessViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.DashboardViewers.ILBussinessViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.DashboardWeb" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Individual Life Business</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxDashboard ID="ASPxILBussinessDashboard" runat="server" OnConfigureDataConnection="ASPxILBussinessDashboard_ConfigureDataConnection" />
    </form>
</body>
</html>
