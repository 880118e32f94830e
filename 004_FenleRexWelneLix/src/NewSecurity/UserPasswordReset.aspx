<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserPasswordReset.aspx.cs" Inherits="FenleRex.WelneLix.NewSecurity.UserPasswordReset" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Reset your password</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Reset your password</h1>
        <div id="MessageDiv" runat="server" visible="false"></div>
        <p>
            <label for="txtUsername">User name</label><br />
            <input type="text" id="txtUsername" runat="server" readonly="readonly" />
        </p>
        <p>
            <label for="txtSecurityToken">Security token</label><br />
            <input type="text" id="txtSecurityToken" runat="server" readonly="readonly" />
        </p>
        <p>
            <label for="txtNewPass">New password</label><br />
            <input type="password" id="txtNewPass" runat="server" autocomplete="new-password" />
        </p>
        <p>
            <label for="txtConfirmNewPass">Confirm new password</label><br />
            <input type="password" id="txtConfirmNewPass" runat="server" autocomplete="new-password" />
        </p>
        <asp:Button ID="btnLogin" runat="server" Text="Reset password" OnClick="btnLogin_Click" />
        <div id="LoginDiv" runat="server">
            <asp:Button ID="Button1" runat="server" Text="Go to sign in" OnClick="Button1_Click" Visible="false" />
        </div>
    </form>
</body>
</html>
