<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LapsedLetterandFeedbackForm.aspx.cs" Inherits="FenleRex.WelneLix.Reports.Lapsed.LapsedLetterandFeedbackForm" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Lapsed Letter and Feedback Form</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
