<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="QustionBankSetup.aspx.cs" Inherits="FenleRex.WelneLix.LMS.QustionBankSetup" Title="Question Bank" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Question Bank</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("LMS_QUESTION_BANK_T") %>" />
        <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildQuestionBank") %>" />
        <input type="hidden" name="snofield" value="QUESTION_ID" />
        <input type="hidden" name="duplicate_name_field" value="QUEST_DESCRIPTION" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="QuestionBank" />
        <input type="hidden" name="ExtraClause" data-template="where QUESTION_ID={QUESTION_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="a" value="28" />
        <fieldset>
            <input type="hidden" name="QUESTION_ID" data-column />
            <label>Question <textarea name="QUEST_DESCRIPTION" data-column></textarea></label>
            <label>Type <select name="QUEST_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"28","p3":"Question Type"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Score <input type="number" name="SCORE" data-column /></label>
            <label>Display order <input type="number" name="DISPLAY_ORDER" data-column /></label>
            <label>Courses (ids, comma separated) <input type="text" name="custom_field1" /></label>
            <label>Active <select name="ACTIVE" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/DB/DeleteDataSecure" data-confirm="Delete this question?">Delete</button>
        <button type="button" data-route="api/CommonParamsLMS/GetQuestionBankAnswer" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{QUESTION_ID}"}' data-target="#answers">Answers</button>
        <table id="answers"></table>
        <fieldset>
            <label>Append <select name="Append"><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Questions workbook <input type="file" name="file" /></label>
            <button type="button" data-route="api/BulkQuestion/UploadQuestionBank?OrgId=<%: Session["ORG_ID"] %>&amp;Append={Append}">Upload questions</button>
        </fieldset>
        <table data-source="api/CommonParamsLMS/GetQuestionBank" data-method="post" data-columns="QUESTION_ID,QUEST_DESCRIPTION,QUESTION_TYPE,SCORE,ACTIVE_DESC,CREATION_DATE"></table>
    </div>
</asp:Content>
