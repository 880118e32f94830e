<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Branch_Wise_Commission_Circulation.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BranchWiseCommissionCirculation.Branch_Wise_Commission_Circulation" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Branch Wise Commission Circulation</title>
</head>
<body>
    <form id="form1" runat="server">
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
