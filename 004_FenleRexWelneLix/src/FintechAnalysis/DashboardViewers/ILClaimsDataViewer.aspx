<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ILClaimsDataViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.DashboardViewers.ILClaimsDataViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.DashboardWeb" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Individual Life Claims</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxDashboard ID="ASPxILClaimDashboard" runat="server" OnConfigureDataConnection="ASPxILClaimDashboard_ConfigureDataConnection" />
    </form>
</body>
</html>
