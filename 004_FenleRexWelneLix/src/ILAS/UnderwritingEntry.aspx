<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="UnderwritingEntry.aspx.cs" Inherits="FenleRex.WelneLix.ILAS.UnderwritingEntry" Title="Underwriting Entry" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Underwriting Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Branch Id / decision Code / Main Product Code <input type="text" name="p1" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code / Sub Product Code <input type="text" name="p2" /></label>
            <label>App Id <input type="text" name="p3" value="13" /></label>
            <label>Takaful Type <input type="text" name="p4" /></label>
            <label>Channel Id <input type="text" name="p11" /></label>
            <label>Model Id <input type="text" name="p12" /></label>
            <label>Agent Id <input type="text" name="p13" /></label>
            <label>Partner Id <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Module code <input type="text" name="MODULE_CODE" /></label>
            <label>p5 <input type="text" name="p5" /></label>
            <label>p6 <input type="text" name="p6" /></label>
            <label>p7 <input type="text" name="p7" /></label>
            <label>p8 <input type="text" name="p8" /></label>
            <label>p9 <input type="text" name="p9" /></label>
            <label>p10 <input type="text" name="p10" /></label>
            <label>p14 <input type="text" name="p14" /></label>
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
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <label>Entry Age <input type="number" step="any" name="EntryAge" /></label>
            <label>Main Product Code <input type="number" step="any" name="MainProductCode" /></label>
            <label>Sub Product Code <input type="number" step="any" name="SubProductCode" /></label>
            <label>Smoker Tag <input type="text" name="SmokerTag" /></label>
            <label>Reference Key <input type="text" name="ReferenceKey" /></label>
            <label>Policy Term <input type="number" step="any" name="PolicyTerm" /></label>
            <label>Rider Code <input type="number" step="any" name="RiderCode" /></label>
            <label>Rider Term <input type="number" step="any" name="RiderTerm" /></label>
            <label>Rider Desc <input type="text" name="RiderDesc" /></label>
            <label>Rider SA <input type="number" step="any" name="RiderSA" /></label>
            <label>Loading Factor Type <input type="number" step="any" name="LoadingFactorType" /></label>
            <label>Loading Factor Amount <input type="number" step="any" name="LoadingFactorAmount" /></label>
            <label>Payment Term <input type="number" step="any" name="PaymentTerm" /></label>
            <label>From Illustration <input type="text" name="FromIllustration" /></label>
            <label>Doc type <input type="text" name="DOC_TYPE" /></label>
            <label>Undwt other exculusions <input type="text" name="UNDWT_OTHER_EXCULUSIONS" /></label>
            <input type="hidden" name="ORG_ID" value="<%: Session["ORG_ID"] %>" />
            <label>After Confirm <select name="AfterConfirm"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>New Request Date <input type="text" name="NewRequestDate" /></label>
            <label>Contribution Type <input type="text" name="ContributionType" /></label>
            <label>Risk Profile <input type="text" name="RiskProfile" /></label>
            <label>Risk Profile Comments <input type="text" name="RiskProfileComments" /></label>
            <label>Customer Profile Comments <input type="text" name="CustomerProfileComments" /></label>
            <label>File <input type="file" name="file" /></label>
        </fieldset>
        <button type="button" data-route="api/UnderwritingEntry/InsertChildRecords">Insert Child Records</button>
        <button type="button" data-route="api/UnderwritingEntry/UpdateParentStatus">Update Parent Status</button>
        <button type="button" data-route="api/UnderwritingEntry/AddUWRequirement">Add UWRequirement</button>
        <button type="button" data-route="api/UnderwritingEntry/PostUWRequirement">Post UWRequirement</button>
        <button type="button" data-route="api/UnderwritingEntry/DeleteUWRequirement">Delete UWRequirement</button>
        <button type="button" data-route="api/UnderwritingEntry/UpdateUWStatus">Update UWStatus</button>
        <button type="button" data-route="api/UnderwritingEntry/GetCustomerProfile" data-target="#detail">Get Customer Profile</button>
        <button type="button" data-route="api/UnderwritingEntry/GetSavedMedicalRequirementsDetail" data-target="#detail">Get Saved Medical Requirements Detail</button>
        <button type="button" data-route="api/UnderwritingEntry/GetSavedMedicalRequirementsHeader" data-target="#detail">Get Saved Medical Requirements Header</button>
        <button type="button" data-route="api/UnderwritingEntry/SaveLoadings">Save Loadings</button>
        <button type="button" data-route="api/UnderwritingEntry/ReverseCalculateContribution">Reverse Calculate Contribution</button>
        <button type="button" data-route="api/UnderwritingEntry/UndoReverseCalculateContribution">Undo Reverse Calculate Contribution</button>
        <button type="button" data-route="api/UnderwritingEntry/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/UnderwritingEntry/RemoveLoadings">Remove Loadings</button>
        <button type="button" data-route="api/UnderwritingEntry/GetSavedLoadings" data-target="#detail">Get Saved Loadings</button>
        <button type="button" data-route="api/UnderwritingEntry/GetSavedUWNotes" data-target="#detail">Get Saved UWNotes</button>
        <button type="button" data-route="api/UnderwritingEntry/SaveRiders">Save Riders</button>
        <button type="button" data-route="api/UnderwritingEntry/GetSavedRiders" data-target="#detail">Get Saved Riders</button>
        <button type="button" data-route="api/UnderwritingEntry/GetIllustrationRiders" data-target="#detail">Get Illustration Riders</button>
        <button type="button" data-route="api/UnderwritingEntry/GetLoadingRate" data-target="#detail">Get Loading Rate</button>
        <button type="button" data-route="api/UnderwritingEntry/UpdateDecision">Update Decision</button>
        <button type="button" data-route="api/UnderwritingEntry/ChangeDecision">Change Decision</button>
        <button type="button" data-route="api/UnderwritingEntry/ApproveProposal">Approve Proposal</button>
        <button type="button" data-route="api/UnderwritingEntry/UpdateRiskProfile">Update Risk Profile</button>
        <button type="button" data-route="api/UnderwritingEntry/UpdateCustomerProfileComments">Update Customer Profile Comments</button>
        <button type="button" data-route="api/UnderwritingEntry/GetCBCProcessSavedData" data-target="#detail">Get CBCProcess Saved Data</button>
        <button type="button" data-route="api/UnderwritingEntry/GetDocDecisionProcessSavedData" data-target="#detail">Get Doc Decision Process Saved Data</button>
        <button type="button" data-route="api/UnderwritingEntry/GetMappedRequirements" data-target="#detail">Get Mapped Requirements</button>
        <button type="button" data-route="api/UnderwritingEntry/GetReversibleCalculationFlag" data-target="#detail">Get Reversible Calculation Flag</button>
        <button type="button" data-route="api/UnderwritingEntry/SetCustomQueryForExclusionMapping" data-target="#detail">Set Custom Query For Exclusion Mapping</button>
        <button type="button" data-route="api/UnderwritingEntry/SetCustomQueryForUWNotes" data-target="#detail">Set Custom Query For UWNotes</button>
        <button type="button" data-route="api/UnderwritingEntry/SetCustomQueryForCondtionMapping" data-target="#detail">Set Custom Query For Condtion Mapping</button>
        <button type="button" data-route="api/UnderwritingEntry/SetCustomQueryForAttachment" data-target="#detail">Set Custom Query For Attachment</button>
        <button type="button" data-route="api/UnderwritingEntry/SetCustomQueryForAttachmentForUnderWriter" data-target="#detail">Set Custom Query For Attachment For Under Writer</button>
        <button type="button" data-route="api/UnderwritingEntry/DeleteDecisions">Delete Decisions</button>
        <button type="button" data-route="api/UnderwritingEntry/DownloadAttachment?p1={p1}&p2={p2}&p3={p3}" data-method="get">Download Attachment</button>
        <button type="button" data-route="api/UnderwritingEntry/DownloadCBCAttachment?p1={p1}&p2={p2}" data-method="get">Download CBCAttachment</button>
        <button type="button" data-route="api/UnderwritingEntry/DownloadDocCBCAttachment?p1={p1}&p2={p2}&p3={p3}" data-method="get">Download Doc CBCAttachment</button>
        <button type="button" data-clear>New</button>
        <table data-source="api/ProposalEntryViewer/GetUWInquiryLookUp" data-method="post"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
