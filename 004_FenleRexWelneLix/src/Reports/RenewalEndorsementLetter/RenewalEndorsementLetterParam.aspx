<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="RenewalEndorsementLetterParam.aspx.cs" Inherits="FenleRex.WelneLix.Reports.RenewalEndorsementLetter.RenewalEndorsementLetterParam" Title="Renewal Endorsement Letter" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Renewal Endorsement Letter</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <label>Application <input type="text" name="a" value="11" /></label>
            <label>Membership (master reference) no. <input type="text" name="MRef" /></label>
            <label>Issue count <input type="text" name="IC" value="1" /></label>
            <label>Endorsement no. (All for every one) <input type="text" name="EndNo" value="0" /></label>
            <label>Document no. <input type="text" name="DocNo" /></label>
            <label>Document year <input type="text" name="DocYear" /></label>
            <label>Branch <input type="text" name="BranchID" value="0" /></label>
            <label>Member (0 for all) <input type="text" name="CID" value="0" /></label>
            <label>Main product code <input type="text" name="MPC" /></label>
            <label>Sub product code <input type="text" name="SPC" /></label>
        </fieldset>
        <button type="button" data-open="Reports/RenewalEndorsementLetter/RenewalEndorsementLetter.aspx">Show report</button>
    </div>
</asp:Content>
