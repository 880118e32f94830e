<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TravelPolicyVerification.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.TravelPolicyVerification" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Travel Policy Verification</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Travel Policy Verification</h3>
        <p>
            <label>Policy number <input type="text" id="POLICY_NUMBER" runat="server" /></label>
            <label>Passport number <input type="text" id="PASSPORT_NUMBER" runat="server" /></label>
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="SearchPolicies" />
        </p>
        <div id="tablediv" runat="server"></div>
    </form>
</body>
</html>
