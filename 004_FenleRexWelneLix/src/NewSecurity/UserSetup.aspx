<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UserSetup.aspx.cs" Inherits="FenleRex.WelneLix.NewSecurity.UserSetup" Title="User Setup" %>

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
            <label>Active <select name="ACTIVE"><option value="1">Yes</option><option value="0">No</option></select></label>
            <label>Debug mode <select name="DEBUG_MODE"><option value="N">No</option><option value="Y">Yes</option></select></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/Save">Save</button>
        <button type="button" data-route="api/UserSetup/{USERID}/SendActivationEmail" data-method="get">Send activation e-mail</button>
        <button type="button" data-clear>New</button>
        <fieldset>
            <label>Bulk users (workbook) <input type="file" name="file" /></label>
            <button type="button" data-route="api/UserSetup/UploadBulkUsers">Upload users</button>
        </fieldset>
        <table data-source="api/UserSetup/GetDataForDisplayAll" data-load="api/UserSetup/GetUserInfo?UserId={USERID}"></table>
    </div>
</asp:Content>
