<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Branch_Wise_Bussiness.rdlc.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BranchWiseBussiness.Branch_Wise_Bussiness" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Branch Wise Business</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
