<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ApplicationScreeningSetup.aspx.cs" Inherits="FenleRex.WelneLix.Candidate.ApplicationScreeningSetup" Title="Application Screening" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Application Screening</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <fieldset>
            <label>Job opening <select name="JOB_ID" data-source="api/CommonParamsRecruitment/GetJobPosting" data-method="post" data-value="JOB_OPENING_ID" data-text="POSTING_TITLE"></select></label>
            <label>Candidate <input type="text" name="CANDIDATE_ID" readonly /></label>
            <label>Remarks <input type="text" name="REMARKS" /></label>
        </fieldset>
        <button type="button" data-route="api/CandidateSetup/MarkCandidateRelevant" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{CANDIDATE_ID}","p2":"{REMARKS}"}'>Mark relevant</button>
        <button type="button" data-route="api/CandidateSetup/MarkCandidateIrrelevant" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{CANDIDATE_ID}","p2":"{REMARKS}"}'>Mark irrelevant</button>
        <table data-source="api/CandidateSetup/GetScreeningGrid" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p2":"16","p6":"{JOB_ID}","p9":"Y"}' data-columns="CID,CANDIDATE_ID,FULLNAME,CNIC,PERSNL_EMAIL,EXPERIENCE,DEGREE_LIST,IS_VALID"></table>
    </div>
</asp:Content>
