<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PersistancyCalculationProcess.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.PersistancyCalculationProcess" Title="Persistency Calculation Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Persistency Calculation Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>As at date (dd/mm/yyyy) <input type="text" name="AsAtDate" /></label>
            <label>Process id <input type="number" name="ProcessTypeId" /></label>
            <label>Agent id <input type="text" name="AgentId" /></label>
            <label>Partner id <input type="number" name="PartnerId" /></label>
            <label>Channel id <input type="number" name="ChannelId" /></label>
            <label>Model id <input type="number" name="ModelId" /></label>
            <label>Process id (lists) <input type="number" name="p1" /></label>
            <label>Flag <select name="RecordType"><option value=""></option><option value="LOCK_FLAG">Lock</option><option value="POST_FLAG">Post</option></select></label>
            <label>Value <select name="DocType"><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/PersistancyCalculationProcess/SaveProcessMaster">Process</button>
        <button type="button" data-route="api/PersistancyCalculationProcess/UpdateProcessMaster">Update</button>
        <button type="button" data-route="api/PersistancyCalculationProcess/UpdateProcessFlag">Set flag</button>
        <button type="button" data-route="api/PersistancyCalculationProcess/GetPersistancyDetail" data-target="#dt">Detail</button>
        <button type="button" data-clear>New</button>
        <table id="dt"></table>
        <table data-source="api/PersistancyCalculationProcess/GetChildRecords" data-method="post"></table>
    </div>
</asp:Content>
