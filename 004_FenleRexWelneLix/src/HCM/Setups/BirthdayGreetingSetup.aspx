<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BirthdayGreetingSetup.aspx.cs" Inherits="FenleRex.WelneLix.HCM.Setups.BirthdayGreetingSetup" Title="Birthday Greeting Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Birthday Greeting Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("HR_DOB_EMAIL_TEMPLATE_HD_T") %>" />
        <input type="hidden" name="child_class" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("FenleRex.WelneLix.Services.HCM.DBServiceChildBirthdayGreetingService") %>" />
        <input type="hidden" name="snofield" value="EMAIL_ID" />
        <input type="hidden" name="ExtraClause" data-template="where EMAIL_ID={EMAIL_ID} and ORG_ID={ORG_ID}" />
        <input type="hidden" name="UPDATE" />
        <fieldset>
            <input type="hidden" name="EMAIL_ID" data-column />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Description <input type="text" name="EMAIL_DESCRIPTION" data-column /></label>
            <label>Subject <input type="text" name="EMAIL_SUBJECT" data-column /></label>
            <label>Body <textarea name="EMAIL_BODY" data-column></textarea></label>
            <label>Signature <input type="text" name="SIGNATURE" data-column /></label>
            <label>Signature line 2 <input type="text" name="SIGNATURE2" data-column /></label>
            <label>Active <select name="ACTIVE" data-column><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/BirthdayGreeting/SentEmail">Send today's birthday e-mails</button>
        <table data-source="api/BirthdayGreeting/GetEmailHeader" data-method="post" data-columns="EMAIL_ID,EMAIL_DESCRIPTION,EMAIL_SUBJECT,ACTIVE"></table>
    </div>
</asp:Content>
