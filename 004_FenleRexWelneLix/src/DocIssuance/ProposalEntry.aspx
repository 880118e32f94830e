<%@ Page Language="C#" MasterPageFile="~/AdminLTE.Master" AutoEventWireup="true" CodeBehind="ProposalEntry.aspx.cs" Inherits="FenleRex.WelneLix.DocIssuance.ProposalEntry" Title="Proposal Entry" %>
<%@ Import Namespace="FenleRex.DordaTia.Utils" %>

<asp:Content ID="Title" ContentPlaceHolderID="TitleContent" runat="server">Proposal Entry</asp:Content>
<asp:Content ID="Main" ContentPlaceHolderID="MainContent" runat="server">
    <div data-screen>
        <div data-message></div>
        <fieldset>
            <input type="hidden" name="o" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="a" value="13" />
            <input type="hidden" name="b" value="<%: Session["BRANCH_ID"] %>" />
            <label>Doc Type / Client Type / Reference Key / Ref No / App Id / Branch Id / Main Product Code / Master Ref No / From Date <input type="text" name="p1" /></label>
            <label>Branch Id / Money Transfer Source / Client Code / Bank Representative Name / App Id / Sub Product Code / Policy hold flag / Main Product Code / To Date <input type="text" name="p2" value="<%: Session["BRANCH_ID"] %>" /></label>
            <label>Main Product Code / Sett no / Ref No / App Id <input type="text" name="p3" /></label>
            <label>App Id / Reference Type / Takaful Type <input type="text" name="p4" value="13" /></label>
            <label>Takaful Type / Doc Type <input type="text" name="p5" /></label>
            <label>Submit Tag / Doc No / Date From <input type="text" name="p6" /></label>
            <label>Base Doc Number / Record Type / Date To <input type="text" name="p7" /></label>
            <label>Ref No / Doc Year <input type="text" name="p8" /></label>
            <label>Name1 / Issue Count <input type="text" name="p9" /></label>
            <label>Cnic / Endorsement No <input type="text" name="p10" /></label>
            <label>Channel Id / App Id <input type="text" name="p11" /></label>
            <label>Model Id / Sub Product Code <input type="text" name="p12" /></label>
            <label>Agent Id / Non Financial Sub Activity Code / Reference Key <input type="text" name="p13" /></label>
            <label>Is From Decision Update / Non Financial Activity Code / Transaction Date / from Source / entry Type / Agent Id <input type="text" name="p14" /></label>
            <label>Partner Id / Alteration Type <input type="text" name="p15" /></label>
            <label>Partner Branch Id <input type="text" name="p16" /></label>
            <label>Status <input type="text" name="p17" /></label>
            <label>From Date Submit / From Date <input type="text" name="p18" /></label>
            <label>To Date Submit / To Date <input type="text" name="p19" /></label>
            <label>Reference Key <input type="text" name="p20" /></label>
            <label>Doc No <input type="text" name="p21" /></label>
            <label>From Date <input type="text" name="p22" /></label>
            <label>To Date <input type="text" name="p23" /></label>
            <label>New Sub Product Code <input type="number" step="any" name="NewSubProductCode" /></label>
            <label>Module code <input type="text" name="MODULE_CODE" /></label>
            <label>Ref no <input type="text" name="REF_NO" /></label>
            <input type="hidden" name="ORG_ID" data-column value="<%: Session["ORG_ID"] %>" />
            <label>Doc type <input type="text" name="DOC_TYPE" /></label>
            <input type="hidden" name="APPLICATION_ID" data-column value="13" />
            <label>Basic Contribution Modal <input type="number" step="any" name="BasicContributionModal" /></label>
            <label>Revise Quotation <select name="ReviseQuotation"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Create Zero Record <select name="CreateZeroRecord"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>From Doc Entry <select name="FromDocEntry"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>Underwriting Status <input type="text" name="UnderwritingStatus" /></label>
            <label>New doc type <input type="text" name="NEW_DOC_TYPE" /></label>
            <label>Convert To Policy <select name="ConvertToPolicy"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <input type="hidden" name="BRANCH_ID" data-column value="<%: Session["BRANCH_ID"] %>" />
            <label>Is Alteration <select name="IsAlteration"><option value=""></option><option value="true">Yes</option><option value="false">No</option></select></label>
            <label>New Doc No <input type="text" name="NewDocNo" /></label>
            <label>New Endorsement No <input type="number" step="any" name="NewEndorsementNo" /></label>
            <label>New Record Type <input type="text" name="NewRecordType" /></label>
            <label>Cover type <input type="text" name="COVER_TYPE" /></label>
            <input type="hidden" name="OrgId" value="<%: Session["ORG_ID"] %>" />
            <input type="hidden" name="BranchId" value="<%: Session["BRANCH_ID"] %>" />
            <label>Record Type <input type="text" name="RecordType" /></label>
            <label>Main Product Code <input type="text" name="MainProductCode" /></label>
            <label>Sub Product Code <input type="text" name="SubProductCode" /></label>
            <label>Insu Type <input type="text" name="InsuType" /></label>
            <label>Doc Type <input type="text" name="DocType" /></label>
            <label>Doc No <input type="text" name="DocNo" /></label>
            <label>Year <input type="text" name="Year" /></label>
            <label>Ref No <input type="text" name="RefNo" /></label>
            <label>Party Code <input type="text" name="PartyCode" /></label>
            <label>Folio Code <input type="text" name="FolioCode" /></label>
            <label>Issue Date <input type="text" name="IssueDate" /></label>
            <label>Comm Date <input type="text" name="CommDate" /></label>
            <label>Expiry Date <input type="text" name="ExpiryDate" /></label>
            <label>Sum Insured <input type="number" step="any" name="SumInsured" /></label>
            <label>Gross Premium <input type="number" step="any" name="GrossPremium" /></label>
            <label>Net Premium <input type="number" step="any" name="NetPremium" /></label>
            <label>Policy Charges <input type="number" step="any" name="PolicyCharges" /></label>
            <label>Serial no <input type="number" step="any" name="SERIAL_NO" /></label>
            <label>Company code <input type="text" name="COMPANY_CODE" /></label>
            <label>Product code <input type="text" name="PRODUCT_CODE" /></label>
            <label>B class code <input type="text" name="B_CLASS_CODE" /></label>
            <label>Rate actual <input type="number" step="any" name="RATE_ACTUAL" /></label>
            <label>Rate discounted <input type="number" step="any" name="RATE_DISCOUNTED" /></label>
            <label>Proposal <input type="text" name="DOC_REFERENCE_NO" readonly /></label>
            <input type="hidden" name="DOC_REFERENCE_KEY" />
            <input type="hidden" name="MAIN_PRODUCT_CODE" data-column />
            <input type="hidden" name="SUB_PRODUCT_CODE" data-column />
            <input type="hidden" name="TAKAFUL_TYPE" data-column />
            <input type="hidden" name="DOCUMENT_TYPE" data-column />
            <input type="hidden" name="RECORD_TYPE" data-column />
            <input type="hidden" name="DOCUMENT_YEAR" data-column />
            <input type="hidden" name="ISSUE_COUNT" data-column />
            <input type="hidden" name="ENDORSEMENT_NO" data-column />
            <input type="hidden" name="DOCUMENT_NO" data-column />
            <input type="hidden" name="CLIENT_CODE" />
        </fieldset>
        <fieldset data-section="occupation">
            <legend>Occupation</legend>
            <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("IL_DOC_CLIENT_PROF_INFO_T") %>" />
            <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildProposalIncomeSource") %>" />
            <input type="hidden" name="snofield" value="INFO_ID" />
            <input type="hidden" name="ExtraClause" data-template="where INFO_ID={INFO_ID}" />
            <input type="hidden" name="CLIENT_CODE" data-column />
            <input type="hidden" name="INFO_ID" data-column />
            <label>Occupation group <select name="EMPLOYMENT_CLASS" data-column data-source="api/ProposalEntry/GetEmploymentClass" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="EMPLOYMENT_CLASS_ID" data-text="DESCRIPTION"></select></label>
            <label>Type of employment <select name="TYPE_OF_EMPLOYMENT" data-column data-source="api/ProposalEntry/GetEmploymentType" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","p1":"{EMPLOYMENT_CLASS}"}' data-value="EMPLOYMENT_TYPE_ID" data-text="EMPLOYMENT_TYPE"></select></label>
            <label>Employer's business <select name="NATURE_OF_BUSINESS" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"12","p3":"NATURE OF BUSINESS"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Occupational industry <input type="text" name="CLIENT_CATEGORY" data-column /></label>
            <label>Occupation <select name="OCCUPATION" data-column data-source="api/CommonParamsGLAS/GetOccupationData" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>"}' data-value="OCCUPATION_CODE" data-text="OCCUPATION_DESC"></select></label>
            <label>Designation <input type="text" name="DESIGNATION" data-column /></label>
            <label>Daily duties <input type="text" name="DAILY_DUTIES" data-column /></label>
            <label>Employer / business name <input type="text" name="EMPLOYER_DETAIL" data-column /></label>
            <label>Length of service <input type="number" step="any" name="LENGTH_OF_SERVICE" data-column /></label>
            <label>Annual salary <input type="number" step="any" name="ANNUAL_SALARY" data-column /></label>
            <label>Average monthly income <input type="number" step="any" name="AVERAGE_MONTHLY_INCOME" data-column /></label>
            <label>Retirement age <input type="number" name="RETIREMENT_AGE" data-column /></label>
            <label>Working <select name="WORKING_TAG" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Covered in a pension scheme <select name="COVERED_IN_PENSION_SCHEME" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Comments <input type="text" name="COMMENTS" data-column /></label>
            <label>Sources of income <select multiple name="MappingValues1" data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"12","p3":"SOURCE OF INCOME"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <button type="button" data-route="api/DB/SaveDataSecure">Save occupation</button>
            <button type="button" data-route="api/DB/UpdateDataSecure">Update occupation</button>
            <button type="button" data-route="api/ProposalEntry/GetSavedSourceOfIncome" data-body='{"o":"{ORG_ID}","p2":"{BRANCH_ID}","p3":"{MAIN_PRODUCT_CODE}","p12":"{SUB_PRODUCT_CODE}","p4":"{TAKAFUL_TYPE}","p5":"{DOCUMENT_TYPE}","p7":"{RECORD_TYPE}","p8":"{DOCUMENT_YEAR}","p9":"{ISSUE_COUNT}","p10":"{INFO_ID}","p11":"{APPLICATION_ID}","p6":"{DOCUMENT_NO}","p13":"{CLIENT_CODE}"}' data-target="#incomeSources">Saved sources of income</button>
            <table id="incomeSources"></table>
        </fieldset>
        <fieldset data-section="address">
            <legend>Address</legend>
            <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("IL_DOC_ADDRESS_T") %>" />
            <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildProposalClientAddress") %>" />
            <input type="hidden" name="snofield" value="SR_NO" />
            <input type="hidden" name="ExtraClause" data-template="where SR_NO={SR_NO}" />
            <input type="hidden" name="CLIENT_CODE" data-column />
            <input type="hidden" name="ENTRY_TYPE" data-column value="CL" />
            <input type="hidden" name="SR_NO" data-column />
            <label>Address type <select name="ADDRESS_TYPE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"12","p3":"ADDRESS TYPE"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Address <input type="text" name="ADDRESS_DESCRIPTION" data-column /></label>
            <label>Country <select name="COUNTRY_CODE" data-column data-source="api/CommonParamsILAS/GetCountry" data-method="post" data-body='{}' data-value="COUNTRY_CODE" data-text="COUNTRY_DESC"></select></label>
            <label>State <select name="STATE_CODE" data-column data-source="api/CommonParams/GetState" data-method="post" data-body='{"p1":"{COUNTRY_CODE}"}' data-value="STATE_CODE" data-text="STATE_NAME"></select></label>
            <label>City <select name="CITY_CODE" data-column data-source="api/CommonParams/GetCity" data-method="post" data-body='{"p1":"{COUNTRY_CODE}","p2":"{STATE_CODE}"}' data-value="CITY_CODE" data-text="CITY_NAME"></select></label>
            <label>Zip code <input type="text" name="ZIP_CODE" data-column /></label>
            <label>Correspondence address <select name="CORRESPONDENCE_TAG" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Current address <select name="CURRENT_ADDRESS" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <button type="button" data-route="api/DB/SaveDataSecure">Save address</button>
            <button type="button" data-route="api/DB/UpdateDataSecure">Update address</button>
            <button type="button" data-route="api/ProposalEntry/SetCustomQueryForClientAddress" data-body='{"o":"{ORG_ID}","p2":"{BRANCH_ID}","p3":"{MAIN_PRODUCT_CODE}","p12":"{SUB_PRODUCT_CODE}","p4":"{TAKAFUL_TYPE}","p5":"{DOCUMENT_TYPE}","p7":"{RECORD_TYPE}","p8":"{DOCUMENT_YEAR}","p9":"{ISSUE_COUNT}","p10":"{ENDORSEMENT_NO}","p11":"{APPLICATION_ID}","p6":"{DOCUMENT_NO}","p14":"CL","p15":"{CLIENT_CODE}"}' data-target="#addresses">Addresses</button>
            <table id="addresses"></table>
        </fieldset>
        <fieldset data-section="contact">
            <legend>Contact (made with the proposal from the illustration)</legend>
            <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("IL_DOC_CONTACT_T") %>" />
            <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildProposalClientContact") %>" />
            <input type="hidden" name="ExtraClause" data-template="where ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and MAIN_PRODUCT_CODE={MAIN_PRODUCT_CODE} and SUB_PRODUCT_CODE={SUB_PRODUCT_CODE} and TAKAFUL_TYPE={TAKAFUL_TYPE} and DOCUMENT_TYPE={DOCUMENT_TYPE} and RECORD_TYPE={RECORD_TYPE} and DOCUMENT_YEAR={DOCUMENT_YEAR} and ISSUE_COUNT={ISSUE_COUNT} and ENDORSEMENT_NO={ENDORSEMENT_NO} and APPLICATION_ID={APPLICATION_ID} and DOCUMENT_NO={DOCUMENT_NO} and CLIENT_CODE={CLIENT_CODE}" />
            <input type="hidden" name="CLIENT_CODE" data-column />
            <label>Mobile phone <input type="text" name="MOBILE_PHONE" data-column /></label>
            <label>Home phone <input type="text" name="HOME_PHONE" data-column /></label>
            <label>Office phone <input type="text" name="OFFICE_PHONE" data-column /></label>
            <label>WhatsApp number <input type="text" name="WHATSAPP_NO" data-column /></label>
            <label>E-mail <input type="email" name="EMAIL" data-column /></label>
            <label>Communication channel <select name="COMMUNICATION_CHANNEL" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"13","p3":"COMMUNICATION CHANNEL"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <button type="button" data-route="api/DB/UpdateDataSecure">Update contact</button>
        </fieldset>
        <fieldset data-section="funds">
            <legend>Funds</legend>
            <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("TK_ILL_DOC_FUNDS") %>" />
            <input type="hidden" name="ExtraClause" data-template="where ORG_ID={ORG_ID} and BRANCH_ID={BRANCH_ID} and MAIN_PRODUCT_CODE={MAIN_PRODUCT_CODE} and SUB_PRODUCT_CODE={SUB_PRODUCT_CODE} and TAKAFUL_TYPE={TAKAFUL_TYPE} and DOCUMENT_TYPE={DOCUMENT_TYPE} and RECORD_TYPE={RECORD_TYPE} and DOCUMENT_YEAR={DOCUMENT_YEAR} and ISSUE_COUNT={ISSUE_COUNT} and ENDORSEMENT_NO={ENDORSEMENT_NO} and APPLICATION_ID={APPLICATION_ID} and DOCUMENT_NO={DOCUMENT_NO} and FUND_CODE={FUND_CODE}" />
            <label>Fund <select name="FUND_CODE" data-column data-source="api/CommonParamsGLAS/GetOrgParameterNew" data-method="post" data-body='{"o":"<%: Session["ORG_ID"] %>","s":"GetFund"}' data-value="FUND_CODE" data-text="FUND_DESC"></select></label>
            <label>Share (%) <input type="number" step="any" name="FUND_SHARE" data-column /></label>
            <button type="button" data-route="api/DB/SaveDataSecure">Save fund</button>
            <button type="button" data-route="api/DB/UpdateDataSecure">Update fund</button>
            <button type="button" data-route="api/ProposalEntry/SetCustomQueryForFunds" data-body='{"o":"{ORG_ID}","p2":"{BRANCH_ID}","p3":"{MAIN_PRODUCT_CODE}","p12":"{SUB_PRODUCT_CODE}","p4":"{TAKAFUL_TYPE}","p5":"{DOCUMENT_TYPE}","p7":"{RECORD_TYPE}","p8":"{DOCUMENT_YEAR}","p9":"{ISSUE_COUNT}","p10":"{ENDORSEMENT_NO}","p11":"{APPLICATION_ID}","p6":"{DOCUMENT_NO}"}' data-target="#funds">Funds</button>
            <table id="funds"></table>
        </fieldset>
        <fieldset data-section="beneficiary">
            <legend>Beneficiaries</legend>
            <input type="hidden" name="TableName" value="<%: ZealEncryption.Encrypt("IL_DOC_BENEFICIARY_T") %>" />
            <input type="hidden" name="child_class" value="<%: ZealEncryption.Encrypt("FenleRex.WelneLix.Services.DBServiceChildBeneficiaryChild") %>" />
            <input type="hidden" name="snofield" value="BENEFICIARY_CODE" />
            <input type="hidden" name="datefields" value="DOB,GUARDIAN_DOB" />
            <input type="hidden" name="ExtraClause" data-template="where BENEFICIARY_CODE={BENEFICIARY_CODE}" />
            <input type="hidden" name="CLIENT_CODE" data-column />
            <input type="hidden" name="BENEFICIARY_CODE" data-column />
            <label>Name <input type="text" name="BENEFICIARY_NAME" data-column /></label>
            <label>Relation <select name="RELATION_CODE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"12","p3":"RELATION"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Date of birth (dd/mm/yyyy) <input type="text" name="DOB" data-column /></label>
            <label>CNIC <input type="text" name="CNIC_NO" data-column /></label>
            <label>Mobile <input type="text" name="MOBILE_NO" data-column /></label>
            <label>E-mail <input type="email" name="BENEFICIARY_EMAIL" data-column /></label>
            <label>Share (%) <input type="number" step="any" name="PERCENTAGE" data-column /></label>
            <label>Guardian <select name="IS_GUARDIAN" data-column><option value=""></option><option value="Y">Yes</option><option value="N">No</option></select></label>
            <label>Guardian name <input type="text" name="GUARDIAN_NAME" data-column /></label>
            <label>Guardian relation <select name="GUARDIAN_RELATION_CODE" data-column data-source="api/CommonParams/GetFromGeneralParameterDefault" data-method="post" data-body='{"p1":"<%: Session["ORG_ID"] %>","p2":"12","p3":"RELATION"}' data-value="ABBREVIATION" data-text="DESCRIPTION"></select></label>
            <label>Guardian date of birth (dd/mm/yyyy) <input type="text" name="GUARDIAN_DOB" data-column /></label>
            <label>Guardian CNIC <input type="text" name="GUARDIAN_CNIC_NO" data-column /></label>
            <label>Guardian mobile <input type="text" name="GUARDIAN_MOBILE_NO" data-column /></label>
            <button type="button" data-route="api/DB/SaveDataSecure">Save beneficiary</button>
            <button type="button" data-route="api/DB/UpdateDataSecure">Update beneficiary</button>
        </fieldset>
        <fieldset data-section="checklist">
            <legend>Medical questionnaire</legend>
            <label>Question <select name="QUESTION_ID" data-source="api/Checklist/GetChecklist" data-method="post" data-body='{"p1":"MEDICAL","p2":"{MAIN_PRODUCT_CODE}","p3":"{SUB_PRODUCT_CODE}","p4":"false","p5":"{DOC_REFERENCE_KEY}"}' data-key="Question" data-value="QUESTION_ID" data-text="QUESTION_DESC"></select></label>
            <label>Answer <input type="text" name="ANSWER" /></label>
            <label>Remarks <input type="text" name="REMARKS" /></label>
            <button type="button" data-route="api/Checklist/SaveChecklist" data-body='{"OrgId":"{ORG_ID}","ReferenceKey":"{DOC_REFERENCE_KEY}","ChecklistKey":"{ORG_ID},{BRANCH_ID},{MAIN_PRODUCT_CODE},{TAKAFUL_TYPE},{DOCUMENT_TYPE},{DOCUMENT_NO},{RECORD_TYPE},{DOCUMENT_YEAR},{ISSUE_COUNT},{ENDORSEMENT_NO},{APPLICATION_ID},{SUB_PRODUCT_CODE}-MEMBER","Questions":[{"QUESTION_ID":"{QUESTION_ID}","ANSWER":"{ANSWER}","REMARKS":"{REMARKS}"}]}'>Save answer</button>
        </fieldset>
        <button type="button" data-route="api/ProposalEntry/GetPolicies" data-target="#detail">Get Policies</button>
        <button type="button" data-route="api/ProposalEntry/GetRECEIPT_NO" data-target="#detail">Get RECEIPT NO</button>
        <button type="button" data-route="api/ProposalEntry/GetPRREFNO" data-target="#detail">Get PRREFNO</button>
        <button type="button" data-route="api/ProposalEntry/GetClientName" data-target="#detail">Get Client Name</button>
        <button type="button" data-route="api/ProposalEntry/CloneProposal">Clone Proposal</button>
        <button type="button" data-route="api/ProposalEntry/GetLookUpForAgentView" data-target="#detail">Get Look Up For Agent View</button>
        <button type="button" data-route="api/ProposalEntry/GetFinancialData" data-target="#detail">Get Financial Data</button>
        <button type="button" data-route="api/ProposalEntry/GetEmploymentType" data-target="#detail">Get Employment Type</button>
        <button type="button" data-route="api/ProposalEntry/GetEmploymentClass" data-target="#detail">Get Employment Class</button>
        <button type="button" data-route="api/ProposalEntry/GetFinancialPriority" data-target="#detail">Get Financial Priority</button>
        <button type="button" data-route="api/ProposalEntry/GetInsuranceNeeds" data-target="#detail">Get Insurance Needs</button>
        <button type="button" data-route="api/ProposalEntry/ReviseIllustrationFromProposal">Revise Illustration From Proposal</button>
        <button type="button" data-route="api/ProposalEntry/GetIllustration" data-target="#detail">Get Illustration</button>
        <button type="button" data-route="api/ProposalEntry/ReviseIllustrationFromAlteration">Revise Illustration From Alteration</button>
        <button type="button" data-route="api/ProposalEntry/SendMessage">Send Message</button>
        <button type="button" data-route="api/ProposalEntry/DeleteRiderFromAlteration">Delete Rider From Alteration</button>
        <button type="button" data-route="api/ProposalEntry/DeleteUndoRiderFromAlteration">Delete Undo Rider From Alteration</button>
        <button type="button" data-route="api/ProposalEntry/RefreshIllustrationFromAlteration">Refresh Illustration From Alteration</button>
        <button type="button" data-route="api/ProposalEntry/PostDocument" data-body='{"ORG_ID":"{ORG_ID}","BRANCH_ID":"{BRANCH_ID}","APPLICATION_ID":"{APPLICATION_ID}","REF_NO":"{DOC_REFERENCE_NO}","COLS":["ORG_ID","BRANCH_ID","MAIN_PRODUCT_CODE","SUB_PRODUCT_CODE","TAKAFUL_TYPE","DOCUMENT_TYPE","RECORD_TYPE","DOCUMENT_YEAR","ISSUE_COUNT","ENDORSEMENT_NO","APPLICATION_ID","DOCUMENT_NO"],"VALS":["{ORG_ID}","{BRANCH_ID}","{MAIN_PRODUCT_CODE}","{SUB_PRODUCT_CODE}","{TAKAFUL_TYPE}","{DOCUMENT_TYPE}","{RECORD_TYPE}","{DOCUMENT_YEAR}","{ISSUE_COUNT}","{ENDORSEMENT_NO}","{APPLICATION_ID}","{DOCUMENT_NO}"],"ParamsPost":{"o":"{ORG_ID}","p2":"{BRANCH_ID}","p3":"{MAIN_PRODUCT_CODE}","p12":"{SUB_PRODUCT_CODE}","p4":"{TAKAFUL_TYPE}","p5":"{DOCUMENT_TYPE}","p7":"{RECORD_TYPE}","p8":"{DOCUMENT_YEAR}","p9":"{ISSUE_COUNT}","p10":"{ENDORSEMENT_NO}","p11":"{APPLICATION_ID}","p6":"{DOCUMENT_NO}","p13":"{DOC_REFERENCE_NO}"}}'>Post Document</button>
        <button type="button" data-route="api/ProposalEntry/UpdateDispatchInformation">Update Dispatch Information</button>
        <button type="button" data-route="api/ProposalEntry/UpdateBankRepresentativeInformation">Update Bank Representative Information</button>
        <button type="button" data-route="api/ProposalEntry/GetBankRepresentativeHistory" data-target="#detail">Get Bank Representative History</button>
        <button type="button" data-route="api/ProposalEntry/SaveRejectProposalInfo">Save Reject Proposal Info</button>
        <button type="button" data-route="api/ProposalEntry/SaveForwardForCBC">Save Forward For CBC</button>
        <button type="button" data-route="api/ProposalEntry/SaveApproveProposal">Save Approve Proposal</button>
        <button type="button" data-route="api/ProposalEntry/SaveForwardForRBH">Save Forward For RBH</button>
        <button type="button" data-route="api/ProposalEntry/UnWaiveInstallment">Un Waive Installment</button>
        <button type="button" data-route="api/ProposalEntry/WaiveInstallment">Waive Installment</button>
        <button type="button" data-route="api/ProposalEntry/LockDocument" data-body='{"ORG_ID":"{ORG_ID}","BRANCH_ID":"{BRANCH_ID}","APPLICATION_ID":"{APPLICATION_ID}","REF_NO":"{DOC_REFERENCE_NO}","COLS":["ORG_ID","BRANCH_ID","MAIN_PRODUCT_CODE","SUB_PRODUCT_CODE","TAKAFUL_TYPE","DOCUMENT_TYPE","RECORD_TYPE","DOCUMENT_YEAR","ISSUE_COUNT","ENDORSEMENT_NO","APPLICATION_ID","DOCUMENT_NO"],"VALS":["{ORG_ID}","{BRANCH_ID}","{MAIN_PRODUCT_CODE}","{SUB_PRODUCT_CODE}","{TAKAFUL_TYPE}","{DOCUMENT_TYPE}","{RECORD_TYPE}","{DOCUMENT_YEAR}","{ISSUE_COUNT}","{ENDORSEMENT_NO}","{APPLICATION_ID}","{DOCUMENT_NO}"],"ParamsPost":{"o":"{ORG_ID}","p2":"{BRANCH_ID}","p3":"{MAIN_PRODUCT_CODE}","p12":"{SUB_PRODUCT_CODE}","p4":"{TAKAFUL_TYPE}","p5":"{DOCUMENT_TYPE}","p7":"{RECORD_TYPE}","p8":"{DOCUMENT_YEAR}","p9":"{ISSUE_COUNT}","p10":"{ENDORSEMENT_NO}","p11":"{APPLICATION_ID}","p6":"{DOCUMENT_NO}","p13":"{DOC_REFERENCE_NO}"}}'>Lock Document</button>
        <button type="button" data-route="api/ProposalEntry/CancelDocument">Cancel Document</button>
        <button type="button" data-route="api/ProposalEntry/PostPolicy" data-body='{"ORG_ID":"{ORG_ID}","BRANCH_ID":"{BRANCH_ID}","APPLICATION_ID":"{APPLICATION_ID}","REF_NO":"{DOC_REFERENCE_NO}","COLS":["ORG_ID","BRANCH_ID","MAIN_PRODUCT_CODE","SUB_PRODUCT_CODE","TAKAFUL_TYPE","DOCUMENT_TYPE","RECORD_TYPE","DOCUMENT_YEAR","ISSUE_COUNT","ENDORSEMENT_NO","APPLICATION_ID","DOCUMENT_NO"],"VALS":["{ORG_ID}","{BRANCH_ID}","{MAIN_PRODUCT_CODE}","{SUB_PRODUCT_CODE}","{TAKAFUL_TYPE}","{DOCUMENT_TYPE}","{RECORD_TYPE}","{DOCUMENT_YEAR}","{ISSUE_COUNT}","{ENDORSEMENT_NO}","{APPLICATION_ID}","{DOCUMENT_NO}"],"ParamsPost":{"o":"{ORG_ID}","p2":"{BRANCH_ID}","p3":"{MAIN_PRODUCT_CODE}","p12":"{SUB_PRODUCT_CODE}","p4":"{TAKAFUL_TYPE}","p5":"{DOCUMENT_TYPE}","p7":"{RECORD_TYPE}","p8":"{DOCUMENT_YEAR}","p9":"{ISSUE_COUNT}","p10":"{ENDORSEMENT_NO}","p11":"{APPLICATION_ID}","p6":"{DOCUMENT_NO}","p13":"{DOC_REFERENCE_NO}"}}'>Post Policy</button>
        <button type="button" data-route="api/ProposalEntry/BulkPostingPolicy">Bulk Posting Policy</button>
        <button type="button" data-route="api/ProposalEntry/ReviseProposalFromUnderwriting">Revise Proposal From Underwriting</button>
        <button type="button" data-route="api/ProposalEntry/ReviseProposalFromDocEntry">Revise Proposal From Doc Entry</button>
        <button type="button" data-route="api/ProposalEntry/RejectProposal">Reject Proposal</button>
        <button type="button" data-route="api/ProposalEntry/ConvertToPolicy">Convert To Policy</button>
        <button type="button" data-route="api/ProposalEntry/GetSavingNeedValue" data-target="#detail">Get Saving Need Value</button>
        <button type="button" data-route="api/ProposalEntry/GetPostedPoliciesIL" data-target="#detail">Get Posted Policies IL</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedFinancialPriorities" data-target="#detail">Get Saved Financial Priorities</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedFinancialDetails" data-target="#detail">Get Saved Financial Details</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedInsuranceNeeds" data-target="#detail">Get Saved Insurance Needs</button>
        <button type="button" data-route="api/ProposalEntry/GetInstallments" data-target="#detail">Get Installments</button>
        <button type="button" data-route="api/ProposalEntry/GetIllustrationInfo" data-target="#detail">Get Illustration Info</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedFunds" data-target="#detail">Get Saved Funds</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedUnitNAVAdjustments" data-target="#detail">Get Saved Unit NAVAdjustments</button>
        <button type="button" data-route="api/ProposalEntry/GetDocAgents?o={o}&p1={p1}" data-method="get">Get Doc Agents</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForCondtionMapping" data-target="#detail">Set Custom Query For Condtion Mapping</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForExclusionMapping" data-target="#detail">Set Custom Query For Exclusion Mapping</button>
        <button type="button" data-route="api/ProposalEntry/RefreshAndGetInstallments">Refresh And Get Installments</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedRiders" data-target="#detail">Get Saved Riders</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedRidersForAlteration" data-target="#detail">Get Saved Riders For Alteration</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedLoadings" data-target="#detail">Get Saved Loadings</button>
        <button type="button" data-route="api/ProposalEntry/GetUnitAllocation" data-target="#detail">Get Unit Allocation</button>
        <button type="button" data-route="api/ProposalEntry/GetDocCommissions" data-target="#detail">Get Doc Commissions</button>
        <button type="button" data-route="api/ProposalEntry/RefreshAndGetDocCommissions">Refresh And Get Doc Commissions</button>
        <button type="button" data-route="api/ProposalEntry/GetPayerMedicalHistory?o={o}&p1={p1}&p2={p2}&p3={p3}&p4={p4}&p5={p5}&p6={p6}&p7={p7}&p8={p8}&p9={p9}&p10={p10}&p11={p11}&p12={p12}&p13={p13}&p14={p14}" data-method="get">Get Payer Medical History</button>
        <button type="button" data-route="api/ProposalEntry/GetSelfMedicalHistoryData" data-target="#detail">Get Self Medical History Data</button>
        <button type="button" data-route="api/ProposalEntry/GetDocReceipts" data-target="#detail">Get Doc Receipts</button>
        <button type="button" data-route="api/ProposalEntry/RefreshUnitAllocation">Refresh Unit Allocation</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedSourceOfIncome" data-target="#detail">Get Saved Source Of Income</button>
        <button type="button" data-route="api/ProposalEntry/CreateAlteration">Create Alteration</button>
        <button type="button" data-route="api/ProposalEntry/DeleteDocument">Delete Document</button>
        <button type="button" data-route="api/ProposalEntry/GetDocumentTopupAndAdvanceAmount" data-target="#detail">Get Document Topup And Advance Amount</button>
        <button type="button" data-route="api/ProposalEntry/GetDocSelectedInfo" data-target="#detail">Get Doc Selected Info</button>
        <button type="button" data-route="api/ProposalEntry/GetPolicyPR" data-target="#detail">Get Policy PR</button>
        <button type="button" data-route="api/ProposalEntry/GetTotalMedicalCharges?o={o}&p1={p1}&p2={p2}&p3={p3}&p4={p4}&p5={p5}&p6={p6}&p7={p7}&p8={p8}&p9={p9}&p10={p10}&p11={p11}&p12={p12}" data-method="get">Get Total Medical Charges</button>
        <button type="button" data-route="api/ProposalEntry/GetCancellationChargableInfo" data-target="#detail">Get Cancellation Chargable Info</button>
        <button type="button" data-route="api/ProposalEntry/GetReinstatementPaymentInfo" data-target="#detail">Get Reinstatement Payment Info</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForSearchingFilters" data-target="#detail">Get Data For Searching Filters</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForClient" data-target="#detail">Get Data For Client</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForClientByClientCode" data-target="#detail">Get Data For Client By Client Code</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForRefereeByRefereeCode" data-target="#detail">Get Data For Referee By Referee Code</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForProfileTab" data-target="#detail">Get Data For Profile Tab</button>
        <button type="button" data-route="api/ProposalEntry/GetDataForPersonalInfo" data-target="#detail">Get Data For Personal Info</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForSocialAccounts" data-target="#detail">Set Custom Query For Social Accounts</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForClientAddress" data-target="#detail">Set Custom Query For Client Address</button>
        <button type="button" data-route="api/ProposalEntry/GetDocumentAttachment" data-target="#detail">Get Document Attachment</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForFunds" data-target="#detail">Set Custom Query For Funds</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForImmunizationHistory" data-target="#detail">Set Custom Query For Immunization History</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForBankDetails" data-target="#detail">Set Custom Query For Bank Details</button>
        <button type="button" data-route="api/ProposalEntry/GetFundChargesCount" data-target="#detail">Get Fund Charges Count</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedAttachments" data-target="#detail">Get Saved Attachments</button>
        <button type="button" data-route="api/ProposalEntry/GetMessageInquiry" data-target="#detail">Get Message Inquiry</button>
        <button type="button" data-route="api/ProposalEntry/GetEmailInquiry" data-target="#detail">Get Email Inquiry</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedDeductions" data-target="#detail">Get Saved Deductions</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedCharges" data-target="#detail">Get Saved Charges</button>
        <button type="button" data-route="api/ProposalEntry/SetCustomQueryForFamilyHistory" data-target="#detail">Set Custom Query For Family History</button>
        <button type="button" data-route="api/ProposalEntry/GetPaymentMode" data-target="#detail">Get Payment Mode</button>
        <button type="button" data-route="api/ProposalEntry/GetRenewalOnProduct" data-target="#detail">Get Renewal On Product</button>
        <button type="button" data-route="api/ProposalEntry/GetSavedAlterationNotes" data-target="#detail">Get Saved Alteration Notes</button>
        <button type="button" data-route="api/ProposalEntry/GetHoldReleasePoliciesIL" data-target="#detail">Get Hold Release Policies IL</button>
        <button type="button" data-route="api/ProposalEntry/GetPolicyHoldRelease" data-target="#detail">Get Policy Hold Release</button>
        <button type="button" data-route="api/ProposalEntry/GetPolicyHold" data-target="#detail">Get Policy Hold</button>
        <button type="button" data-route="api/ProposalEntry/GetEffectiveAlterationDateOnAnnualAnniversary" data-target="#detail">Get Effective Alteration Date On Annual Anniversary</button>
        <button type="button" data-route="api/ProposalEntry/GetCBCProcessSavedData" data-target="#detail">Get CBCProcess Saved Data</button>
        <button type="button" data-route="api/ProposalEntry/GetCBCLookUp" data-target="#detail">Get CBCLook Up</button>
        <button type="button" data-route="api/ProposalEntry/GetOwnerClientCode" data-target="#detail">Get Owner Client Code</button>
        <button type="button" data-route="api/ProposalEntry/GetBulkPostingDocuments" data-target="#detail">Get Bulk Posting Documents</button>
        <button type="button" data-route="api/Illustration/GenerateDetailForProposal">Generate Detail For Proposal</button>
        <button type="button" data-route="api/PMD/CreatePolicy">Create Policy</button>
        <button type="button" data-route="api/TakafulRate/SaveAll">Save All</button>
        <button type="button" data-route="api/ClosingUnit/GetClientPeriodicScreeningData" data-target="#detail">Get Client Periodic Screening Data</button>
        <button type="button" data-route="api/ClosingUnit/ExportToExcel?o={o}&p1={p1}&p2={p2}" data-method="get">Export To Excel</button>
        <button type="button" data-clear>New</button>
        <button type="button" data-route="api/ProposalEntry/GetLookUp" data-target="#list">Search</button>
        <table id="list"></table>
        <table id="detail"></table>
    </div>
</asp:Content>
