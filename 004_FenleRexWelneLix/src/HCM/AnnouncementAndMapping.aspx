<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AnnouncementAndMapping.aspx.cs" Inherits="FenleRex.WelneLix.HCM.AnnouncementAndMapping" Title="Announcements and Mapping" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Announcements and Mapping</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("ANNOUNCEMENT_T") %>" />
        <input type="hidden" name="snofield" value="ANNOUNCEMENT_ID" />
        <input type="hidden" name="ExtraClause" data-template="where ANNOUNCEMENT_ID={ANNOUNCEMENT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <input type="hidden" name="datefields" value="DATE_FROM,DATE_TO" />
        <input type="hidden" name="duplicate_name_field" value="ANNOUNCEMENT_NAME" />
        <fieldset>
            <input type="hidden" name="ANNOUNCEMENT_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" data-column value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
            <label>Announcement <input type="text" name="ANNOUNCEMENT_NAME" data-column /></label>
            <label>Description <input type="text" name="DESCRIPTION" data-column /></label>
            <label>Date from (dd/mm/yyyy) <input type="text" name="DATE_FROM" data-column /></label>
            <label>Date to (dd/mm/yyyy) <input type="text" name="DATE_TO" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AnnouncementAndMapping/GetAnnouncement?o={o}&a={a}" data-columns="CODE,ANNOUNCEMENT_NAME,GRADES,POSITIONS"></table>
    </div>
    <div data-screen>
        <h3>Who sees an announcement</h3>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("ANNOUNCEMENT_MAPPING_T") %>" />
        <input type="hidden" name="ExtraClause" data-template="where ANNOUNCEMENT_ID={ANNOUNCEMENT_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="APPLICATION_ID" data-column value="<%: FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId %>" />
            <label>Announcement <select name="ANNOUNCEMENT_ID" data-column data-source="api/AnnouncementAndMapping/GetAnnouncement?o={o}&a={a}" data-value="CODE" data-text="ANNOUNCEMENT_NAME"></select></label>
            <label>Location ids (comma separated) <input type="text" name="LOCATIONS" data-column /></label>
            <label>Organization ids <input type="text" name="ORGANIZATIONS" data-column /></label>
            <label>Position ids <input type="text" name="POSITIONS" data-column /></label>
            <label>Grade ids <input type="text" name="GRADES" data-column /></label>
            <label>Payroll ids <input type="text" name="PAYROLLIDS" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/AnnouncementAndMapping/{o}/GetAnnouncementMappingData/{a}"></table>
    </div>
</asp:Content>
