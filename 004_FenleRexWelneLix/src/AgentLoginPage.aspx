<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AgentLoginPage.aspx.cs" Inherits="FenleRex.WelneLix.AgentLoginPage" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Agent sign in</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Agent sign in</h1>
        <div id="MessageDiv" runat="server" visible="false"></div>
        <p>
            <label for="Text1">Agent user name</label><br />
            <input type="text" id="Text1" runat="server" autocomplete="username" />
        </p>
        <p>
            <label for="txtPassword">Password</label><br />
            <input type="password" id="txtPassword" runat="server" autocomplete="current-password" />
        </p>
        <asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="loginAgent" />
        <asp:Button ID="Button1" runat="server" Text="Register as an agent" OnClick="RedirectRegistration" />
    </form>
</body>
</html>
