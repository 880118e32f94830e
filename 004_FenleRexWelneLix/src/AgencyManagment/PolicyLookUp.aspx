<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PolicyLookUp.aspx.cs" Inherits="FenleRex.WelneLix.AgencyManagment.PolicyLookUp" Title="Policy Look Up" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Look Up</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <input type="hidden" name="a" value="20" />
            <input type="hidden" name="p1" value="<%: Session["USERNAME"] %>" />
        </fieldset>
        <button type="button" data-clear>New</button>
        <table data-source="api/CommonParams/GetTravelPolicy" data-method="post"></table>
    </div>
</asp:Content>
