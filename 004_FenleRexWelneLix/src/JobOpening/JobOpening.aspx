<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="JobOpening.aspx.cs" Inherits="FenleRex.WelneLix.JobOpening.JobOpening" Title="Job Opening" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Job Opening</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("REC_JOB_OPENING_T") %>" />
        <input type="hidden" name="snofield" value="JOB_OPENING_ID" />
        <input type="hidden" name="duplicate_name_field" value="POSTING_TITLE" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="JobOpening" />
        <input type="hidden" name="ExtraClause" data-template="where JOB_OPENING_ID={JOB_OPENING_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="datefields" value="PUBLISH_DATE,TARGET_DATE" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <input type="hidden" name="JOB_OPENING_ID" data-column />
            <label>Posting title <input type="text" name="POSTING_TITLE" data-column /></label>
            <label>Department <select name="DEPARTMENT_NAME" data-column data-source="api/CommonParamsHRMS/GetOrganization" data-method="post" data-value="ORGANIZATIONID" data-text="ORGANIZATIONNAME"></select></label>
            <label>Status <select name="JOB_OPENING_STATUS" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"16","p3":"Job Opening Status"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Positions <input type="number" name="NO_OF_APPLICATION" data-column /></label>
            <label>Publish date (dd/mm/yyyy) <input type="text" name="PUBLISH_DATE" data-column /></label>
            <label>Target date (dd/mm/yyyy) <input type="text" name="TARGET_DATE" data-column /></label>
            <label>BSR opening <select name="IS_BSR" data-column><option value="N">No</option><option value="Y">Yes</option></select></label>
            <label>Country <select name="COUNTRY" data-column data-source="api/CommonParams/GetCountries" data-method="post" data-value="COUNTRY_CODE" data-text="COUNTRY_DESC"></select></label>
            <label>Description <textarea name="JOB_DESCRIPTION" data-column></textarea></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <a href="ViewJob.aspx?o=<%: Session["ORG_ID"] %>">Open the public job page</a>
        <table data-source="api/CommonParamsRecruitment/GetJobPosting" data-method="post" data-columns="JOBID,JOB_OPENING_ID,POSTING_TITLE,JOB_OPENING_STATUS,NO_OF_APPLICATION"></table>
    </div>
</asp:Content>
