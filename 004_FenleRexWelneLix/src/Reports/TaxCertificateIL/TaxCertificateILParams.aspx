<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="TaxCertificateILParams.aspx.cs" Inherits="FenleRex.WelneLix.Reports.TaxCertificateIL.TaxCertificateILParams" Title="Tax Certificate" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Tax Certificate</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Policy reference key <input type="text" name="RefKey" placeholder="org,branch,main,sub,takaful,type,record,year,issue,endorsement,application,document" /></label>
            <label>Tax year <select name="TaxYears" data-source="api/Ticket/GetTaxYears" data-method="post" data-body='{"o":"{OrgId}"}' data-value="TAX_ID" data-text="TAX_NAME"></select></label>
        </fieldset>
        <button type="button" data-open="Reports/TaxCertificateIL/TaxCertificateIL.aspx" data-method="post">Show report</button>
    </div>
</asp:Content>
