<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GroupLifePivotGrid.aspx.cs" Inherits="FenleRex.WelneLix.FintechAnalysis.PivotGrids.GroupLifePivotGrid" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.Web" TagPrefix="dx" %>
<%@ Register Assembly="DevExpress.Stub" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dx" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Group Life Contributions</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Group Life Contributions</h3>
        <p>
            <dx:ASPxButton ID="BtnBack" runat="server" Text="Back" OnClick="BtnBack_Click" />
            Post date from <dx:ASPxDateEdit ID="deStart" runat="server" />
            to <dx:ASPxDateEdit ID="deEnd" runat="server" />
            <dx:ASPxTextBox ID="tbInfo" runat="server" ReadOnly="true" />
            <dx:ASPxButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
        </p>
        <p>
            <dx:ASPxComboBox ID="PivotExportOption" runat="server">
                <asp:ListItem Text="PDF" Value="0" />
                <asp:ListItem Text="XLSX" Value="1" />
                <asp:ListItem Text="MHT" Value="2" />
                <asp:ListItem Text="RTF" Value="3" />
                <asp:ListItem Text="Text" Value="4" />
                <asp:ListItem Text="HTML" Value="5" />
                <asp:ListItem Text="XLSX (data)" Value="6" />
            </dx:ASPxComboBox>
            <dx:ASPxButton ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
        </p>
        <input type="hidden" id="ColumnIndex" runat="server" />
        <input type="hidden" id="RowIndex" runat="server" />
        <dx:ASPxPivotGrid ID="ASPxPivotGridGLAS" runat="server" Visible="false" />
        <dx:ASPxPivotGridExporter ID="ASPxPivotGridExporter1" runat="server" ASPxPivotGridID="ASPxPivotGridGLAS" />
        <dx:ASPxPopupControl ID="ASPxPivotDrillPopup" runat="server" HeaderText="Records">
            <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
                <dx:ASPxGridView ID="ASPxGridView1" runat="server" OnCustomCallback="ASPxGridView1_CustomCallback" />
            </dx:PopupControlContentControl>
        </dx:ASPxPopupControl>
        <asp:SqlDataSource ID="OracleSqlClientUAT" runat="server" />
    </form>
</body>
</html>
