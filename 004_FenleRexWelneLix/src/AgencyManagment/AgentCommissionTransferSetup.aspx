<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="AgentCommissionTransferSetup.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.AgentCommissionTransferSetup" Title="Agent Commission Transfer" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Agent Commission Transfer</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="TableName" value="<%: FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_COM_TRANSFER_T") %>" />
            <input type="hidden" name="p1" value="<%: HttpUtility.UrlEncode(FenleRex.DordaTia.Utils.ZealEncryption.Encrypt("AM_AGENT_COM_TRANSFER_T")) %>" />
            <input type="hidden" name="snofield" value="PROCESS_ID" />
            <input type="hidden" name="ExtraClause" data-template="where PROCESS_ID={PROCESS_ID}" />
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="PROCESS_ID" data-column />
            <label>Agent id <input type="number" name="AGENT_ID" data-column /></label>
            <label>Transfer date <input type="date" name="TRANSFER_DATE" data-column /></label>
            <label>Reason code <input type="number" name="TRANSFER_REASON" data-column /></label>
            <label>Transfer to agent <input type="number" name="TRANSFER_TO_AGENT" data-column /></label>
            <input type="hidden" name="LOCK_FLAG" data-column value="N" />
            <input type="hidden" name="POST_FLAG" data-column value="N" />
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-route="api/DB/DeleteDataSecure">Delete</button>
        <button type="button" data-route="api/AgentCommissionSetup/GetTransferRecord" data-target="#trd">Transfer detail</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/DB/GetDataNewSecure" data-method="post"></table>
        <table id="trd"></table>
    </div>
</asp:Content>
