<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="KnockOffPolicy.aspx.cs" Inherits="FenleRex.WelneLix.KnockOffPolicy.KnockOffPolicy" Title="Policy Knock-Off" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Knock-Off</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" value="<%: Session["BRANCH_ID"] %>" />
            <label>Knockoff no <input type="number" step="any" name="KNOCKOFF_NO" /></label>
            <label>Policy <input type="text" name="POLICY" /></label>
            <label>Knockoff date <input type="text" name="KNOCKOFF_DATE" /></label>
            <label>Sl type <input type="text" name="SL_TYPE" /></label>
            <label>Sl code <input type="text" name="SL_CODE" /></label>
            <label>Policy holder name <input type="text" name="POLICY_HOLDER_NAME" /></label>
            <label>Total amount <input type="number" step="any" name="TOTAL_AMOUNT" /></label>
        </fieldset>
        <button type="button" data-route="api/PolicyKnockOff/SavePolicyKnockOffDetail">Save Policy Knock Off Detail</button>
        <button type="button" data-route="api/PolicyKnockOff/DeleteFromPolicyKnockOffDetail">Delete From Policy Knock Off Detail</button>
        <button type="button" data-route="api/PolicyKnockOff/UpdateKnockOffPolicyDetail">Update Knock Off Policy Detail</button>
        <button type="button" data-route="api/PolicyKnockOff/UpdateDocHeaderTandDocCommision">Update Doc Header Tand Doc Commision</button>
        <button type="button" data-route="api/PolicyKnockOff/UnLockedKOPolicy">Un Locked KOPolicy</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProvisionalReceiptIL/GetILPolicy" data-method="post"></table>
    </div>
</asp:Content>
