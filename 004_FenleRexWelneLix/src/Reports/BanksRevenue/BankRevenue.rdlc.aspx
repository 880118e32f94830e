<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BankRevenue.rdlc.aspx.cs" Inherits="FenleRex.WelneLix.Reports.BanksRevenue.BankRevenue" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Bank Revenue</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
