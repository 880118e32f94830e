<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RequirementLetter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.RequirementLetter.RequirementLetter" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Requirement Letter</title>
</head>
<body>
    <form id="form2" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
