<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TravelPolicySD.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TravelPolicy.TravelPolicySD" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Travel Policy</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
