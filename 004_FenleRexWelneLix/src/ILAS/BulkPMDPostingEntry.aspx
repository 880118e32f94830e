<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BulkPMDPostingEntry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.BulkPMDPostingEntry" Title="Bulk PMD Posting Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Bulk PMD Posting Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>s <input type="text" name="s" /></label>
            <label>e <input type="text" name="e" /></label>
            <label>e2 <input type="text" name="e2" /></label>
            <label>p1 <input type="text" name="p1" /></label>
            <label>p2 <input type="text" name="p2" /></label>
            <label>p3 <input type="text" name="p3" /></label>
            <label>p4 <input type="number" step="any" name="p4" /></label>
            <label>Doc Reference Key <input type="text" name="DocReferenceKey" /></label>
        </fieldset>
        <button type="button" data-route="api/BulkPMDPosting/SaveProcessHeader">Save Process Header</button>
        <button type="button" data-route="api/BulkPMDPosting/GetProcessId" data-target="#detail">Get Process Id</button>
        <button type="button" data-route="api/BulkPMDPosting/GetHeaderSelectedInfo" data-target="#detail">Get Header Selected Info</button>
        <button type="button" data-route="api/BulkPMDPosting/GetUnpostedPolicies" data-target="#detail">Get Unposted Policies</button>
        <button type="button" data-route="api/BulkPMDPosting/UpdateProcessMaster">Update Process Master</button>
        <button type="button" data-route="api/BulkPMDPosting/CheckProcessFlag" data-target="#detail">Check Process Flag</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/BulkPMDPosting/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
