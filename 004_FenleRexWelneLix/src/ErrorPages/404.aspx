<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="404.aspx.cs" Inherits="FenleRex.WelneLix.ErrorPages._404" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Page not found</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>404: page not found</h1>
        <p>The page you asked for does not exist or has moved.</p>
        <p><a href="<%: ResolveUrl("~/Login.aspx") %>">Back to sign in</a></p>
    </form>
</body>
</html>
