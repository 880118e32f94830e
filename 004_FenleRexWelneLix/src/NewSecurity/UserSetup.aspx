<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UserSetup.aspx.cs" Inherits="FenleRex.WelneLix.NewSecurity.UserSetup" Title="User Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">User Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="USERID" />
            <input type="hidden" name="UPDATE" />
            <label>User name <input type="text" name="USERNAME" /></label>
            <label>First name <input type="text" name="FIRST_NAME" /></label>
            <label>Last name <input type="text" name="LAST_NAME" /></label>
            <label>E-mail <input type="email" name="EMAIL" /></label>
            <label>Phone <input type="text" name="PHONE" /></label>
            <label>Role <input type="text" name="USER_ROLE" /></label>
            <label>Supervisor <select name="USER_SUPERVISOR" data-source="api/UserSetup/GetDataForDisplay" data-value="USERID" data-text="FULLNAME"></select></label>
            <label>HR business partner <select name="USER_HRBP" data-source="api/UserSetup/GetDataForDisplay" data-value="USERID" data-text="FULLNAME"></select></label>
            <label>Menu allowed <select name="MenuAllowed"><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Attendance <select name="ATTENDANCE_TAG"><option value="N">No</option><option value="Y">Yes</option></select></label>
            <label>Trial extended days <input type="number" name="TRIAL_EXTENDED_DAYS" /></label>
            <label>Active <select name="ACTIVE"><option value="1">Yes</option><option value="0">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/Save">Save</button>
        <button type="button" data-route="api/UserSetup/{USERID}/SendActivationEmail" data-method="get">Send activation e-mail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/UserSetup/{ORG_ID}/GetData" data-columns="USERID,USERNAME,FIRST_NAME,LAST_NAME,EMAIL,PHONE,USER_ROLE,ACTIVE"></table>
    </div>
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <legend>Bulk users</legend>
            <label>Workbook (Sheet1: user name, first name, last name, e-mail, HR partner, supervisor, application, roles, password, organisation) <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/UploadBulkUsers">Upload users</button>
    </div>
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <legend>Reset a user's password</legend>
            <label>User name <input type="text" name="USERNAME" /></label>
            <label>New password <input type="password" name="PASSWORD" autocomplete="new-password" /></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/ResetPassword">Reset password</button>
    </div>
</asp:Content>
