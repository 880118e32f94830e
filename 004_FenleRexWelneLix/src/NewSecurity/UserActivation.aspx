<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserActivation.aspx.cs" Inherits="FenleRex.WelneLix.NewSecurity.UserActivation" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Activate your account</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Activate your account</h1>
        <div id="MessageDiv" runat="server" visible="false"></div>
        <div id="FormDiv" runat="server">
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
        </div>
        <asp:Button ID="btnLogin" runat="server" Text="Activate" OnClick="btnLogin_Click" />
        <div id="LoginDiv" runat="server">
            <asp:Button ID="Button1" runat="server" Text="Go to sign in" OnClick="Button1_Click" Visible="false" />
        </div>
    </form>
</body>
</html>
