<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnderWriting.aspx.cs" Inherits="FenleRex.WelneLix.Reports.UND.UnderWriting" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Underwriting Letter</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
