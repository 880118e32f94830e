<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ILSpreadSheetViewer.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.SpreadsheetViewers.ILSpreadSheetViewer" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.Web.ASPxSpreadsheet" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Individual Life Spreadsheet</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxSpreadsheet ID="ILSpreadsheet" runat="server" />
    </form>
</body>
</html>
