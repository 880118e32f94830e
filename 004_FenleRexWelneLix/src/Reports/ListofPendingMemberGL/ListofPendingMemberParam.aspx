<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ListofPendingMemberParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.ListofPendingMemberGL.ListofPendingMemberParam" Title="List of Pending Members" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">List of Pending Members</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>As at date <input type="text" name="AsAtDate" placeholder="dd-MMM-yyyy" /></label>
            <label>Category <select name="Category"><option>Policy Holder Wise</option><option>Agent Wise</option></select></label>
            <label>Master reference no (All for every one) <input type="text" name="MASTER_REF_NO" value="All" /></label>
            <label>Agent <input type="text" name="AGENT_ID" /></label>
            <label>Agent name (All for every one) <input type="text" name="AGENT_NAME" value="All" /></label>
            <label>Policy holder <input type="text" name="PolicyHolderID" /></label>
            <label>Policy holder name (All for every one) <input type="text" name="PolicyHolderName" value="All" /></label>
        </fieldset>
        <button type="button" data-open="Reports/ListofPendingMemberGL/ListofPendingMember.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
