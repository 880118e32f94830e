<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentView.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.AgentView" Title="Agent View" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent View</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Doc Type <input type="text" name="p1" /></label>
            <label>Branch Id <input type="text" name="p2" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code <input type="text" name="p3" /></label>
            <label>App Id <input type="text" name="p4" value="13" /></label>
            <label>Takaful Type <input type="text" name="p5" /></label>
            <label>Submit Tag <input type="text" name="p6" /></label>
            <label>Base Doc Number <input type="text" name="p7" /></label>
            <label>Ref No <input type="text" name="p8" /></label>
            <label>Name1 <input type="text" name="p9" /></label>
            <label>Cnic <input type="text" name="p10" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" /></label>
            <label>Is From Decision Update <input type="text" name="p14" /></label>
            <label>Partner Id <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Status <input type="text" name="p17" /></label>
            <label>From Date <input type="text" name="p18" /></label>
            <label>To Date <input type="text" name="p19" /></label>
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntry/GetLookUpForAgentView" data-method="post"></table>
    </div>
</asp:Content>
