<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ChecklistQuestionSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.ChecklistQuestionSetup" Title="Checklist Question Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Checklist Question Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/ILDigitalConsultForm/GetCheckListQuestion" data-method="post"></table>
    </div>
</asp:Content>
