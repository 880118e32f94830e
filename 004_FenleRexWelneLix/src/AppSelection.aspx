<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AppSelection.aspx.cs" Inherits="FenleRex.WelneLix.AppSelection" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="FenleRex.BelvaVia.Services.NewSecurity" %>

<script runat="server">
    // The choices: the user's organisations, mapped applications and branches (the code-behind reads the posted values).
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (Session["USER"] == null || APPLICATION_ID.Items.Count > 0)
            return;
        string userId = Session["USER"].ToString();
        string userName = Session["USERNAME"].ToString();
        foreach (DataRow row in new UserService().GetOrgMapping(userName).Rows)
            Select1.Items.Add(new ListItem(row["ORG_DESC"].ToString(), row["ORG_ID"].ToString()));
        APPLICATION_ID.Items.Add(new ListItem("", ""));
        foreach (DataRow row in new ApplicationUserMappingService().GetDataForAppCombo().Rows)
        {
            if (row["USERID"].ToString() != userId)
                continue;
            DataTable app = GetAppInfo(Convert.ToInt32(row["APPLICATION_ID"].ToString()));
            if (app.Rows.Count > 0)
                APPLICATION_ID.Items.Add(new ListItem(app.Rows[0]["APPLICATION_DESC"].ToString(), row["APPLICATION_ID"].ToString()));
        }
        BRANCH_ID.Items.Add(new ListItem("", ""));
        foreach (DataRow row in GetBranchMapping(userName, null, true).Rows)
            BRANCH_ID.Items.Add(new ListItem(row["BRANCH_DESC"].ToString(), row["BRANCH_ID"].ToString()));
    }
</script>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Select application</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Select application</h1>
        <p>Signed in as <%: Session["UserFullName"] %></p>
        <div id="MessageDiv" runat="server" visible="false"></div>
        <p>
            <label for="Select1">Organisation</label><br />
            <select id="Select1" runat="server"></select>
        </p>
        <p>
            <label for="APPLICATION_ID">Application</label><br />
            <select id="APPLICATION_ID" runat="server"></select>
        </p>
        <p>
            <label for="BRANCH_ID">Branch</label><br />
            <select id="BRANCH_ID" runat="server"></select>
        </p>
        <p>
            <label for="CHANNEL_ID">Channel (agents)</label><br />
            <select id="CHANNEL_ID" runat="server"><option value=""></option></select>
            <label for="MODEL_ID">Model (agents)</label>
            <select id="MODEL_ID" runat="server"><option value=""></option></select>
            <label for="PARTNER_ID">Partner (agents, branch admins)</label>
            <select id="PARTNER_ID" runat="server"><option value=""></option></select>
        </p>
        <asp:Button ID="btnLogin" runat="server" Text="Continue" OnClick="btnLogin_Click" />
    </form>
</body>
</html>
