<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UserSetup.aspx.cs" Inherits="FenleRex.WelneLix.NewSecurity.UserSetup" Title="User Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">User Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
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
        <fieldset>
            <legend>Applications, organisation and branch of the chosen user</legend>
            <label>Application <select name="APPLICATION_ID" data-source="api/ApplicationSetupHD/GetData" data-value="APPLICATION_ID" data-text="APPLICATION_DESC"></select></label>
            <label>Role <select name="ROLE_ID" data-source="api/RoleSetup/GetData" data-value="ROLE_ID" data-text="ROLE_DESC"></select></label>
            <label>Organisation <select name="ORG_ID" data-source="api/UserSetup/GetUserOrgMapping" data-method="post" data-body='{"o":"<%: Session["USERNAME"] %>"}' data-value="ORG_ID" data-text="ORG_DESC"></select></label>
            <label>Branch <select name="BRANCH_ID" data-source="api/UserSetup/AppSelection/GetData?u=<%: Session["USERNAME"] %>" data-key="UserMappedBranch" data-value="BRANCH_ID" data-text="BRANCH_DESC"></select></label>
        </fieldset>
        <button type="button" data-route="api/ApplicationUserMapping/Save" data-body='[{"APPLICATION_ID":"{APPLICATION_ID}","USERID":"{USERID}","ROLE_ID":"{ROLE_ID}"}]'>Map application</button>
        <button type="button" data-route="api/DB/SaveDataSecure" data-body='{"TableName":"<%: ZealEncryption.Encrypt("SM_USER_ORG_MAPPING_T") %>","child_class":"<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildUserOrgMapping") %>","IncludeAuditCols":false,"Columns":["USERID","ORG_ID"],"Values":["{USERNAME}","{ORG_ID}"]}'>Map organisation</button>
        <button type="button" data-route="api/DB/SaveDataSecure" data-body='{"TableName":"<%: ZealEncryption.Encrypt("SM_USER_BRANCH_MAPPING_T") %>","IncludeAuditCols":false,"Columns":["USERID","ORG_ID","BRANCH_ID"],"Values":["{USERNAME}","{ORG_ID}","{BRANCH_ID}"]}'>Map branch</button>
        <table data-source="api/UserSetup/<%: Session["ORG_ID"] %>/GetData" data-columns="USERID,USERNAME,FIRST_NAME,LAST_NAME,EMAIL,PHONE,USER_ROLE,ACTIVE"></table>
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
