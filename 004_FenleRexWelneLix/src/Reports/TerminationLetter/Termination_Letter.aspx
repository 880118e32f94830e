<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Termination_Letter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TerminationLetter.Termination_Letter" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Termination Letter</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
