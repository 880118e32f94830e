<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnderwritingAuthorityMatrixSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.UnderwritingAuthorityMatrixSetup" Title="Underwriting Authority Matrix Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Authority Matrix Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>App Id <input type="text" name="p1" value="13" /></label>
            <label>Authority Type / Username <input type="text" name="p2" /></label>
            <label>Username / Serial No <input type="text" name="p3" /></label>
            <label>Authority Type <input type="text" name="p4" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="AppId" value="13" />
            <label>Serial No <input type="number" step="any" name="SerialNo" /></label>
            <label>Effective Start Date <input type="text" name="EffectiveStartDate" /></label>
            <label>Effective End Date <input type="text" name="EffectiveEndDate" /></label>
            <label>Active <input type="text" name="Active" /></label>
            <label>Username <input type="text" name="Username" /></label>
            <label>Authority Type <input type="text" name="AuthorityType" /></label>
            <label>Loading Type <input type="text" name="LoadingType" /></label>
            <label>Authority Limit <input type="number" step="any" name="AuthorityLimit" /></label>
            <label>Tsar <input type="number" step="any" name="TSAR" /></label>
            <label>Score from <input type="number" step="any" name="SCORE_FROM" /></label>
            <label>Score to <input type="number" step="any" name="SCORE_TO" /></label>
            <label>Update Mode <select name="UpdateMode"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/UnderwritingAuthorityMatrix/GetUnderwritingMatrixHistory" data-target="#detail">Get Underwriting Matrix History</button>
        <button type="button" data-route="api/UnderwritingAuthorityMatrix/GetSavedMatrix" data-target="#detail">Get Saved Matrix</button>
        <button type="button" data-route="api/UnderwritingAuthorityMatrix/GetSavedMatrixHistory?o={o}&p1={p1}&p2={p2}&p3={p3}&p4={p4}" data-method="get">Get Saved Matrix History</button>
        <button type="button" data-route="api/UnderwritingAuthorityMatrix/SaveMatrix">Save Matrix</button>
        <button type="button" data-route="api/UnderwritingAuthorityMatrix/SetCustomQueryForUnderWritingMatrixSetup" data-target="#detail">Set Custom Query For Under Writing Matrix Setup</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/UnderwritingAuthorityMatrix/GetUnderwritingMatrix" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
