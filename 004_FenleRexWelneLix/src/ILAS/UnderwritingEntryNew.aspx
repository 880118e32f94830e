<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnderwritingEntryNew.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.UnderwritingEntryNew" Title="Underwriting Entry (New)" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Entry (New)</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Doc Type / decision Code <input type="text" name="p1" /></label>
            <label>Branch Id <input type="text" name="p2" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code <input type="text" name="p3" /></label>
            <label>App Id <input type="text" name="p4" value="13" /></label>
            <label>Takaful Type <input type="text" name="p5" /></label>
            <label>Submit Tag <input type="text" name="p6" /></label>
            <label>Base Doc Number <input type="text" name="p7" /></label>
            <label>Ref No <input type="text" name="p8" /></label>
            <label>Name1 <input type="text" name="p9" /></label>
            <label>Cnic <input type="text" name="p10" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id / Process Id <input type="text" name="p13" /></label>
            <label>Is From Decision Update <input type="text" name="p14" /></label>
            <label>Partner Id <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Reference Key <input type="text" name="p17" /></label>
            <label>Module code <input type="text" name="MODULE_CODE" /></label>
            <label>Decision code <input type="number" step="any" name="DECISION_CODE" /></label>
            <label>Underwriting Process Id <input type="number" step="any" name="UnderwritingProcessId" /></label>
            <label>Underwriting Process Type Id <input type="number" step="any" name="UnderwritingProcessTypeId" /></label>
            <label>Sum Covered Indexation <input type="number" step="any" name="SumCoveredIndexation" /></label>
            <label>Contribution Indexation <input type="number" step="any" name="ContributionIndexation" /></label>
            <label>Age <input type="number" step="any" name="Age" /></label>
            <label>Gender <input type="text" name="Gender" /></label>
            <label>Basic Contribution Modal <input type="number" step="any" name="BasicContributionModal" /></label>
            <label>Basic Contribution Annual <input type="number" step="any" name="BasicContributionAnnual" /></label>
            <label>Payment Mode <input type="text" name="PaymentMode" /></label>
            <label>Undwt notes <input type="text" name="UNDWT_NOTES" /></label>
            <label>From PMDUnderwriting <select name="FromPMDUnderwriting"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Doc type <input type="text" name="DOC_TYPE" /></label>
            <label>Undwt other exculusions <input type="text" name="UNDWT_OTHER_EXCULUSIONS" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <label>After Confirm <select name="AfterConfirm"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>New Request Date <input type="text" name="NewRequestDate" /></label>
            <label>Contribution Type <input type="text" name="ContributionType" /></label>
            <label>Risk Profile <input type="text" name="RiskProfile" /></label>
            <label>Risk Profile Comments <input type="text" name="RiskProfileComments" /></label>
            <label>Customer Profile Comments <input type="text" name="CustomerProfileComments" /></label>
            <label>Ref no <input type="text" name="REF_NO" /></label>
            <label>File <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/UnderwritingEntryNew/InsertChildRecords">Insert Child Records</button>
        <button type="button" data-route="api/UnderwritingEntryNew/UpdateParentStatus">Update Parent Status</button>
        <button type="button" data-route="api/UnderwritingEntryNew/AddUWRequirement">Add UWRequirement</button>
        <button type="button" data-route="api/UnderwritingEntryNew/PostUWRequirement">Post UWRequirement</button>
        <button type="button" data-route="api/UnderwritingEntryNew/DeleteUWRequirement">Delete UWRequirement</button>
        <button type="button" data-route="api/UnderwritingEntryNew/UpdateUWStatus">Update UWStatus</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetSavedNotes" data-target="#detail">Get Saved Notes</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetAlterationAttachments" data-target="#detail">Get Alteration Attachments</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetAlterationNotes" data-target="#detail">Get Alteration Notes</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetTopUpAttachments" data-target="#detail">Get Top Up Attachments</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetTopUpNotes" data-target="#detail">Get Top Up Notes</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetCustomerProfile" data-target="#detail">Get Customer Profile</button>
        <button type="button" data-route="api/UnderwritingEntryNew/SaveLoadings">Save Loadings</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/UnderwritingEntryNew/RemoveLoadings">Remove Loadings</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetSavedLoadings" data-target="#detail">Get Saved Loadings</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetSavedUWNotes" data-target="#detail">Get Saved UWNotes</button>
        <button type="button" data-route="api/UnderwritingEntryNew/SaveRiders">Save Riders</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetSavedRiders" data-target="#detail">Get Saved Riders</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetIllustrationRiders" data-target="#detail">Get Illustration Riders</button>
        <button type="button" data-route="api/UnderwritingEntryNew/UpdateDecision">Update Decision</button>
        <button type="button" data-route="api/UnderwritingEntryNew/ChangeDecision">Change Decision</button>
        <button type="button" data-route="api/UnderwritingEntryNew/ApproveProposal">Approve Proposal</button>
        <button type="button" data-route="api/UnderwritingEntryNew/RejectedProposal">Rejected Proposal</button>
        <button type="button" data-route="api/UnderwritingEntryNew/ReturnProposal">Return Proposal</button>
        <button type="button" data-route="api/UnderwritingEntryNew/UpdateRiskProfile">Update Risk Profile</button>
        <button type="button" data-route="api/UnderwritingEntryNew/UpdateCustomerProfileComments">Update Customer Profile Comments</button>
        <button type="button" data-route="api/UnderwritingEntryNew/SaveCBCAttachment">Save CBCAttachment</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetMappedRequirements" data-target="#detail">Get Mapped Requirements</button>
        <button type="button" data-route="api/UnderwritingEntryNew/SubmitToUnderwriter">Submit To Underwriter</button>
        <button type="button" data-route="api/UnderwritingEntryNew/GetSavedRidersForAlteration" data-target="#detail">Get Saved Riders For Alteration</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/UnderwritingEntryNew/GetLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
