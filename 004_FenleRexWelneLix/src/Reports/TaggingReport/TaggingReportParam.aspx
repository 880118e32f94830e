<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TaggingReportParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaggingReport.TaggingReportParam" Title="Tagging Report" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Tagging Report</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Partner <select name="Partner" data-source="api/CommonParamsILAS/GetPartner" data-method="post" data-body='{"o":"{OrgId}"}' data-value="PARTNER_ID" data-text="PARTNER_NAME"></select></label>
            <label>5th pillar region <select name="5thPillarRegion" data-source="api/CommonParamsILAS/GetFifthPillarRegion" data-method="post" data-body='{"o":"{OrgId}"}' data-value="PARTNER_REGION_ID" data-text="PARTNER_REGION_NAME"></select></label>
        </fieldset>
        <button type="button" data-open="Reports/TaggingReport/TaggingReport.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
