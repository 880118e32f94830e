<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RequirementLetter_ClaimIntimation.aspx.cs" Inherits="FenleRex.WelneLix.Reports.RequirementLetter_ClaimIntimation.RequirementLetter_ClaimIntimation" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Requirement Letter (Claim Intimation)</title>
</head>
<body>
    <form id="form2" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
