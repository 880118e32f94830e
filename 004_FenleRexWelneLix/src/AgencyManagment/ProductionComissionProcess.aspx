<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ProductionComissionProcess.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.ProductionComissionProcess" Title="Production Commission Process" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Production Commission Process</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Date from (dd-mm-yyyy) <input type="text" name="DateFrom" /></label>
            <label>Date to (dd-mm-yyyy) <input type="text" name="DateTo" /></label>
            <label>Designation level <input type="number" name="DesignationLevel" /></label>
            <label>Agent id <input type="text" name="AgentId" /></label>
            <label>Production type <select name="ProductionType"><option value=""></option><option value="P">Partner</option><option value="C">Channel</option><option value="M">Model</option><option value="R">Product</option><option value="PC">Partner and channel</option><option value="CM">Channel and model</option></select></label>
            <label>Persistency type <input type="text" name="PersistencyType" /></label>
            <label>Partners <select multiple name="ProductionPartner" data-source="api/ProductionCommisionProcess/GetPartner" data-method="post" data-body='{"o":"{OrgId}"}' data-value="PARTNER_ID" data-text="PARTNER_NAME"></select></label>
            <label>Channels of partner <input type="number" name="PartnerId" /></label>
            <label>Channels <select multiple name="SelectedChannels" data-source="api/AgentSetup/GetAgentChannel" data-method="post" data-body='{"o":"{OrgId}","p1":"{PartnerId}"}' data-value="CHANNEL_ID" data-text="CHANNEL_NAME"></select></label>
            <label>Models of channel <input type="number" name="ChannelId" /></label>
            <label>Models <select multiple name="SelectedModels" data-source="api/AgentSetup/GetAgentModel" data-method="post" data-body='{"o":"{OrgId}","p1":"{ChannelId}"}' data-value="MODEL_ID" data-text="MODEL_NAME"></select></label>
            <label>Products <select multiple name="SelectedProducts" data-source="api/CommonParamsGLAS/GetSubProduct" data-method="post" data-body='{"o":"{OrgId}","p1":"13"}' data-value="SUB_PRODUCT_CODE" data-text="DESCRIPTION"></select></label>
            <label>Process id <input type="number" name="ProcessTypeId" /></label>
            <label>Process id (lists) <input type="number" name="p1" /></label>
            <label>Flag <select name="RecordType"><option value=""></option><option value="LOCK_FLAG">Lock</option><option value="POST_FLAG">Post</option></select></label>
            <label>Value <select name="DocType"><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
        </fieldset>
        <button type="button" data-route="api/ProductionCommisionProcess/SaveProcessMaster">Process</button>
        <button type="button" data-route="api/ProductionCommisionProcess/UpdateProcessMaster">Update</button>
        <button type="button" data-route="api/ProductionCommissionInquiry/UpdateProcessFlag">Set flag</button>
        <button type="button" data-route="api/ProductionCommisionProcess/GetProcessMaster?o={OrgId}&amp;p1={ProcessTypeId}" data-method="get">Process detail</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/ProductionCommisionProcess/GetDefferedProposal" data-body='{"o":"{OrgId}","p1":"{DesignationLevel}","p2":"{AgentId}","p6":"{DateFrom}","p7":"{DateTo}","p9":"{ProductionType}","StringRecord":["{PartnerId}"],"ChannelRecords":["{ChannelId}"]}' data-target="#deferred">Deferred commissions</button>
        <table id="deferred"></table>
        <table data-source="api/ProductionCommisionProcess/GetChildRecords" data-method="post" data-body='{"o":"{OrgId}","p1":"{ProcessTypeId}"}'></table>
    </div>
</asp:Content>
