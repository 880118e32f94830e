<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="DecisionSetup.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.Setups.DecisionSetup" Title="Decision Setup" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Decision Setup</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Process Type Id <input type="text" name="p1" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <label>Decision code <input type="text" name="DECISION_CODE" /></label>
            <input type="hidden" name="APPLICATION_ID" value="13" />
        </fieldset>
        <button type="button" data-route="api/Decision/GetDecisionRequirementMapping/{ORG_ID}/{DECISION_CODE}/{APPLICATION_ID}" data-method="get">Get Decision Requirement Mapping</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParamsILAS/GetDecisions" data-method="post"></table>
    </div>
</asp:Content>
