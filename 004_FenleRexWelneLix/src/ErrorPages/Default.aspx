<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="FenleRex.WelneLix.ErrorPages.Default" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Error</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Something went wrong</h1>
        <p>The request could not be completed. Please try again, or contact the administrator.</p>
        <p><a href="<%: ResolveUrl("~/Login.aspx") %>">Back to sign in</a></p>
    </form>
</body>
</html>
