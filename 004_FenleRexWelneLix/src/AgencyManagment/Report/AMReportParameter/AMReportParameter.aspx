<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AMReportParameter.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.Report.AMReportParameter.AMReportParameter" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Agency Report</title>
</head>
<body>
    <h3>Agency Report</h3>
    <form method="post" action="AMReport.aspx">
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <p><label>Report
            <select name="ReportParam">
                <option value="BWB">Branch-wise business</option>
                <option value="PWB">Partner-wise business</option>
                <option value="AWB">Agent-wise business</option>
                <option value="BWCC">Branch-wise channel contribution</option>
                <option value="CD">Commission detail</option>
                <option value="AH">Agent hierarchy</option>
                <option value="AJS">Agent joining status</option>
                <option value="PC">Partner channel</option>
            </select></label></p>
        <p><label>Status <input type="text" name="Status" value="All" /></label> <label>Status name <input type="text" name="StatusName" value="All" /></label></p>
        <p><label>Channel <input type="text" name="Channel" value="All" /></label> <label>Channel name <input type="text" name="ChannelName" value="All" /></label></p>
        <p><label>Model <input type="text" name="Model" value="All" /></label> <label>Model name <input type="text" name="ModelName" value="All" /></label></p>
        <p><label>Agent <input type="text" name="Agent" value="All" /></label> <label>Agent name <input type="text" name="AgentName" value="All" /></label></p>
        <p><label>Partner <input type="text" name="Partner" value="All" /></label> <label>Partner name <input type="text" name="PartnerName" value="All" /></label></p>
        <p><label>Partner branch <input type="text" name="PartnerBranch" value="All" /></label> <label>Partner branch name <input type="text" name="PartnerBranchName" value="All" /></label></p>
        <p><label>Date from (dd-mon-yyyy) <input type="text" name="DateFrom" /></label> <label>Date to (dd-mon-yyyy) <input type="text" name="DateTo" /></label></p>
        <p><button type="submit">Show report</button></p>
    </form>
</body>
</html>
