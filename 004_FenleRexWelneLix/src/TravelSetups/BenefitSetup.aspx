<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="BenefitSetup.aspx.cs" Inherits="FenleRex.WelneLix.TravelSetups.BenefitSetup" Title="Travel Benefit Setup" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Travel Benefit Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("TRAVEL_BENEFIT_T") %>" />
        <input type="hidden" name="snofield" value="TRAVEL_BENEFIT_ID" />
        <input type="hidden" name="duplicate_name_field" value="BENEFIT_DESC" />
        <input type="hidden" name="mandatory_check" value="yes" />
        <input type="hidden" name="container_id" value="TravelBenefitSetup" />
        <input type="hidden" name="IncludeAuditCols" value="false" />
        <input type="hidden" name="ExtraClause" data-template="where TRAVEL_BENEFIT_ID={TRAVEL_BENEFIT_ID} and ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID}" />
        <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
        <input type="hidden" name="p1" value="<%: Session["BRANCH_ID"] %>" />
        <fieldset>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="TRAVEL_BENEFIT_ID" data-column />
            <label>Benefit <input type="text" name="BENEFIT_DESC" data-column /></label>
        </fieldset>
        <button type="button" data-route="api/DB/SaveDataSecure">Save</button>
        <button type="button" data-route="api/DB/UpdateDataSecure">Update</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsTravel/GetBenefits" data-method="post" data-body='{"o":"{o}","p1":"{p1}"}' data-columns="TRAVEL_BENEFIT_ID,BENEFIT_DESC"></table>
    </div>
</asp:Content>
