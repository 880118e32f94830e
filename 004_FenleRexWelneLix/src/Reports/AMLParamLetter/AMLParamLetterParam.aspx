<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="01_Report_Sample.cs" Inherits="FenleRex.WelneLix.Reports.AMLParamLetter.AMLParamLetterParam" Title="AML Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">AML Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="AppId" /></label>
            <label>Membership no <input type="text" name="MasterRef" /></label>
            <label>Issue count <input type="text" name="IC" /></label>
            <label>Endorsement no <input type="text" name="EndorsementNo" value="All" /></label>
            <label>Template <select name="AMLTYPE"><option value="N">NGO</option><option value="C">Company</option><option value="E">Embassy</option></select></label>
        </fieldset>
        <button type="button" data-open="Reports/AMLParamLetter/AMLParamLetter.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
