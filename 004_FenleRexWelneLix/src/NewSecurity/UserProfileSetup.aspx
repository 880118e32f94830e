<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UserProfileSetup.aspx.cs" Inherits="FenleRex.WelneLix.NewSecurity.UserProfileSetup" Title="User Profile" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">User Profile</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="USERID" value="<%: Session["USER"] %>" />
            <label>First name <input type="text" name="FIRST_NAME" /></label>
            <label>Last name <input type="text" name="LAST_NAME" /></label>
            <label>E-mail <input type="email" name="EMAIL" /></label>
            <label>Phone <input type="text" name="PHONE" /></label>
            <label>Picture (file name) <input type="text" name="PICTURE" /></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/EditProfile">Save profile</button>
        <table data-source="api/UserSetup/GetUserInfo?UserId={USERID}" data-columns="USERNAME,FIRST_NAME,LAST_NAME,EMAIL,PHONE,PICTURE"></table>
    </div>
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="USERID" value="<%: Session["USER"] %>" />
            <label>Picture <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/{USERID}/Upload">Upload picture</button>
    </div>
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <legend>Change password</legend>
            <input type="hidden" name="USERNAME" value="<%: Session["USERNAME"] %>" />
            <label>Old password <input type="password" name="PASSWORD_OLD" autocomplete="current-password" /></label>
            <label>New password <input type="password" name="PASSWORD" autocomplete="new-password" /></label>
        </fieldset>
        <button type="button" data-route="api/UserSetup/ChangePassword">Change password</button>
    </div>
</asp:Content>
