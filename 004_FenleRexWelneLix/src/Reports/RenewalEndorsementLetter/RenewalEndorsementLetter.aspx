<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RenewalEndorsementLetter.aspx.cs" Inherits="FenleRex.WelneLix.Reports.RenewalEndorsementLetter.RenewalEndorsementLetter" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Renewal Endorsement Letter</title>
</head>
<body>
    <form id="form2" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
