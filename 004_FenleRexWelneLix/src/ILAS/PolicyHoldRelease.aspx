<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="PolicyHoldRelease.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.PolicyHoldRelease" Title="Policy Hold / Release" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Policy Hold / Release</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>From Date / Process id / Branch Id <input type="text" name="p1" /></label>
            <label>To Date / Record Type / Policy hold flag <input type="text" name="p2" /></label>
            <label>Ref no <input type="text" name="REF_NO" /></label>
            <label>Ref no key <input type="text" name="REF_NO_KEY" /></label>
            <label>App Id / Process id / Reference Key <input type="text" name="p3" value="13" /></label>
            <label>Post flag <input type="text" name="p4" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Doc Type <input type="text" name="DocType" /></label>
            <label>Record Type <input type="text" name="RecordType" /></label>
            <label>Termination Id <input type="number" step="any" name="TerminationId" /></label>
            <label>Process id <input type="number" step="any" name="PROCESS_ID" /></label>
        </fieldset>
        <button type="button" data-route="api/PolicyHoldRelease/CheckFlag" data-target="#detail">Check Flag</button>
        <button type="button" data-route="api/PolicyHoldRelease/SubmitToUnderwriter">Submit To Underwriter</button>
        <button type="button" data-route="api/PolicyHoldRelease/GetPolicyRecord" data-target="#detail">Get Policy Record</button>
        <button type="button" data-route="api/PolicyHoldRelease/GetHoldReleaseILPolicies" data-target="#detail">Get Hold Release ILPolicies</button>
        <button type="button" data-route="api/PolicyHoldRelease/UpdateFlag">Update Flag</button>
        <button type="button" data-route="api/PolicyHoldRelease/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/PolicyHoldRelease/GetSavedAttachmentsforPMD" data-target="#detail">Get Saved Attachmentsfor PMD</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/PolicyHoldRelease/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
