<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="FenleRex.WelneLix.Login" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Sign in</h1>
        <div id="MessageDiv" runat="server" visible="false"></div>
        <p>
            <label for="txtUsername">User name</label><br />
            <input type="text" id="txtUsername" runat="server" autocomplete="username" />
        </p>
        <p>
            <label for="txtPassword">Password</label><br />
            <input type="password" id="txtPassword" runat="server" autocomplete="current-password" />
        </p>
        <asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" />
    </form>
</body>
</html>
