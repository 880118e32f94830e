-- Individual Life (ILAS, application 13; ILAS_APP_ID points at it): its application, the menu entries of the
-- ILAS, DocIssuance, Operations and KnockOffPolicy pages (one group per folder), and the setup rows its jobs read.
select pg_temp.seed_app(13, 'Individual Life', 'ILAS');
update sm_application_config_t set config_value = '13' where config_name = 'ILAS_APP_ID';

select pg_temp.seed_menu(13, 'Document Issuance', 'CBC Inquiry', 'DocIssuance/CBCInquiry.aspx');
select pg_temp.seed_menu(13, 'Document Issuance', 'Proposal Viewer', 'DocIssuance/ILProposalViewer.aspx');
select pg_temp.seed_menu(13, 'Document Issuance', 'Proposal Entry', 'DocIssuance/ProposalEntry.aspx');
select pg_temp.seed_menu(13, 'Document Issuance', 'Underwriting Inquiry', 'DocIssuance/UWScreenInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Agent Reinstation Inquiry', 'ILAS/AgentReinstationInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Agent Termination Inquiry', 'ILAS/AgentTerminationInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Agent View', 'ILAS/AgentView.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Bulk Document Posting', 'ILAS/BulkDocPosting.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Bulk PMD Posting Entry', 'ILAS/BulkPMDPostingEntry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Bulk PMD Posting Inquiry', 'ILAS/BulkPMDPostingInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Bulk PR Upload', 'ILAS/BulkPRUpload.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Bulk POS', 'ILAS/BulkPSS.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'CNIC Inquiry', 'ILAS/CNICInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Client View', 'ILAS/ClientView.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Commission Cycle Process Holding (ULIP)', 'ILAS/CommisionCycleProcessHoldingULIP.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Commission Unit Process Entry', 'ILAS/CommissionUnitProcessEntryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Commission Unit Process Inquiry', 'ILAS/CommissionUnitProcessInquiryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Customer API', 'ILAS/CustomerApi.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Day End Process Log', 'ILAS/DayEndProcessLog.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Duplicate PMD Entry', 'ILAS/DuplicatePMDEntryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Duplicate PMD Inquiry', 'ILAS/DuplicatePMDInquiryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Digital Consent Form', 'ILAS/ILDigitalConsultForm.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Digital Consent Form Mail', 'ILAS/ILDigitalConsultFormMail.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Policy Lapse Inquiry', 'ILAS/ILPolicyLapseInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Renewal Inquiry', 'ILAS/ILRenewalInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Issued Policies Inquiry', 'ILAS/IssuedPoliciesInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'SMS and E-mail Inquiry', 'ILAS/MessageInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'MONX / MONT Files', 'ILAS/MonxMontView.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Non-Financial Activity', 'ILAS/NonFinancialAcivity.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'PMD Inquiry', 'ILAS/PMDInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Policy Hold / Release', 'ILAS/PolicyHoldRelease.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Policy Hold / Release Inquiry', 'ILAS/PolicyHoldReleaseInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Provisional Receipt Entry (ULIP)', 'ILAS/ProvisionalReceiptEntryULIP.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Provisional Receipt Single Entry', 'ILAS/ProvisionalReceiptILSingleEntry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Provisional Receipt Inquiry', 'ILAS/ProvisionalReceiptInquiryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Report Bundle Inquiry', 'ILAS/ReportBundleInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Report Bundle Setup', 'ILAS/ReportBundleSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Settlement Entry', 'ILAS/SettlementEntryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Settlement Inquiry', 'ILAS/SettlementInquiryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Suitability Score Setup', 'ILAS/SuitabilityScoreSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Underwriting Entry', 'ILAS/UnderwritingEntry.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Underwriting Entry (New)', 'ILAS/UnderwritingEntryNew.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Unit NAV Adjustment Entry', 'ILAS/UnitNAVAdjustmentEntryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Unit NAV Adjustment Inquiry', 'ILAS/UnitNAVAdjustmentInquiryIL.aspx');
select pg_temp.seed_menu(13, 'Individual Life', 'Unit Testing (Day End, Units)', 'ILAS/UnitTesting.aspx');
select pg_temp.seed_menu(13, 'Money Transfer', 'Money Transfer', 'ILAS/MoneyTransfer/ILMoneyTransfer.aspx');
select pg_temp.seed_menu(13, 'Money Transfer', 'Money Transfer Inquiry', 'ILAS/MoneyTransfer/ILMoneyTransferInquiry.aspx');
select pg_temp.seed_menu(13, 'Top-Up Request', 'Top-Up Request', 'ILAS/TopUpRequest/ILTopUpRequest.aspx');
select pg_temp.seed_menu(13, 'Top-Up Request', 'Top-Up Request Inquiry', 'ILAS/TopUpRequest/ILTopUpRequestInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Allocation Transaction Type Setup', 'ILAS/Setups/AllocationTransactionTypeSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Allocation Type Setup', 'ILAS/Setups/AllocationTypeSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'CBC Reason Setup', 'ILAS/Setups/CBCReasonSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'CBC Status Setup', 'ILAS/Setups/CBCStatusSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Checklist Factor Setup', 'ILAS/Setups/ChecklistFactorSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Checklist Question Setup', 'ILAS/Setups/ChecklistQuestionSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Decision Reason Setup', 'ILAS/Setups/DecisionReasonSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Decision Setup', 'ILAS/Setups/DecisionSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Deduction Type Setup', 'ILAS/Setups/DeductionTypeSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Document Status Setup', 'ILAS/Setups/DocumentStatusSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Event Setup', 'ILAS/Setups/EventSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Financial Priorities', 'ILAS/Setups/FinancialPriorities.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Financial Setup', 'ILAS/Setups/FinancialSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Commission Cycle Inquiry', 'ILAS/Setups/ILCommissionCycleInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Commission Cycle Process', 'ILAS/Setups/ILCommissionCycleProcess.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Commission Cycle Process Inquiry', 'ILAS/Setups/ILCommissionCycleProcessInquiry.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Commission Cycle Setup', 'ILAS/Setups/ILCommissionCycleSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'IFRS 17 Group Setup', 'ILAS/Setups/ILIFRS17GroupSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'IFRS Portfolio Tagging', 'ILAS/Setups/ILIFRSPortfolioTagging.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Insurance Needs', 'ILAS/Setups/InsuranceNeeds.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Medical Test Setup', 'ILAS/Setups/MedicalTestSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Process Reason Setup', 'ILAS/Setups/ProcessReasonSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Process Request Setup', 'ILAS/Setups/ProcessRequestSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Rating Class Setup', 'ILAS/Setups/RatingClassSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Settlement Type Setup', 'ILAS/Setups/SettlementTypeSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Underwriting Authority Matrix Score Setup', 'ILAS/Setups/UnderwritingAuthorityMatrixScoreSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Underwriting Authority Matrix Setup', 'ILAS/Setups/UnderwritingAuthorityMatrixSetup.aspx');
select pg_temp.seed_menu(13, 'Individual Life Setups', 'Underwriting Process Type Setup', 'ILAS/Setups/UnderwritingProcessTypeSetup.aspx');
select pg_temp.seed_menu(13, 'Operations', 'Commission Cycle Process', 'Operations/ViewCommisionCycleProcess.aspx');
select pg_temp.seed_menu(13, 'Policy Knock-Off', 'Policy Knock-Off', 'KnockOffPolicy/KnockOffPolicy.aspx');
select pg_temp.seed_menu(13, 'Policy Knock-Off', 'Policy Knock-Off Inquiry', 'KnockOffPolicy/KnockOffPolicyInquiry.aspx');

-- Message statuses (ZealMessageStatus: 1 Pending, 2 Sent, 3 Failed, 4 Sending): the SMS and e-mail inquiry joins them.
insert into message_status_setup_t (status_id, status_description)
select s.id, s.descr from (values (1, 'Pending'), (2, 'Sent'), (3, 'Failed'), (4, 'Sending')) s(id, descr)
 where not exists (select 1 from message_status_setup_t m where m.status_id = s.id);

-- An individual life plan of organisation 1 (main product 13, plan 1301, term based: no funds; annual payment mode), as the illustration,
-- proposal and underwriting jobs read it.
insert into glas_sub_product_setup_t (org_id, application_id, main_product_code, sub_product_code, description, short_desc, active,
    allow_reverse_calc, auto_calculation_tag, product_type_il, treaty_code, treaty_detail_code, min_contribution, max_maturity_age, created_by, creation_date)
values (1, '13', 13, 1301, 'Individual Savings Plan', 'ISP', 'Y', 'N', 'Y', '2', '1', '1', 10000, 75, 'seed', localtimestamp(0));
insert into glas_sub_prod_p_mode_load_t (org_id, sub_product_code, payment_mode, min_contribution, max_contribution, loading_rate, grace_period_days,
    days_renew_intimation_before, days_renew_intimation_after, days_auto_renewal_topup)
values (1, 1301, 'A', 10000, 5000000, 0, 30, 30, 15, 0);

-- Number generation and reference formats of illustrations, proposals and policies (IllustrationHeaderUtility and
-- DocHeaderUtilityILAS keys): numbers run per organisation, branch, application and year. MASTER_REFERENCE, which
-- illustrations share with group life documents, is in 050_agency_gl.sql. A policy keeps its proposal's document number
-- (SAME_DOC_NO_POLICY) and master reference (ILM/000123/2026): the receipt uploads and postings find the policy by the
-- proposal's master reference. A proposal's or policy's reference is its master reference, a hyphen and its issue count
-- (ILM/000123/2026-1): the ticket save and close take the part before the
-- first hyphen as the master reference (DBServiceChildTicketing, TicketService.SendSMSOnCompleteTicket), the ticket
-- reference's document number is the part after the first slash (NumberGenerationService.GetTrimmedTicketDocNo).
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'ILLUSTRATION_NO', '6'), (1, 'IL_PROPOSAL_NO', '6');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc) values
    (1, 'ILLUSTRATION_NO', '1', 'ORG_ID', 'C', 'Organisation'),
    (1, 'ILLUSTRATION_NO', '2', 'BRANCH_ID', 'C', 'Branch'),
    (1, 'ILLUSTRATION_NO', '3', 'APPLICATION_ID', 'C', 'Application'),
    (1, 'ILLUSTRATION_NO', '4', 'DOCUMENT_YEAR', 'C', 'Year'),
    (1, 'IL_PROPOSAL_NO', '1', 'ORG_ID', 'C', 'Organisation'),
    (1, 'IL_PROPOSAL_NO', '2', 'BRANCH_ID', 'C', 'Branch'),
    (1, 'IL_PROPOSAL_NO', '3', 'APPLICATION_ID', 'C', 'Application'),
    (1, 'IL_PROPOSAL_NO', '4', 'DOCUMENT_TYPE', 'C', 'Document type'),
    (1, 'IL_PROPOSAL_NO', '5', 'DOCUMENT_YEAR', 'C', 'Year');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'ILL_REFERENCE', 1, 1, 'F', 'ILL-'), (1, 'ILL_REFERENCE', 2, 2, 'S', 'DOCUMENT_YEAR'),
    (1, 'ILL_REFERENCE', 3, 3, 'F', '-'), (1, 'ILL_REFERENCE', 4, 4, 'S', 'DOCUMENT_NO'),
    (1, 'IL_PROPOSAL_REF', 1, 1, 'F', 'ILM/'), (1, 'IL_PROPOSAL_REF', 2, 2, 'S', 'DOCUMENT_NO'), (1, 'IL_PROPOSAL_REF', 3, 3, 'F', '/'),
    (1, 'IL_PROPOSAL_REF', 4, 4, 'S', 'DOCUMENT_YEAR'), (1, 'IL_PROPOSAL_REF', 5, 5, 'F', '-'), (1, 'IL_PROPOSAL_REF', 6, 6, 'S', 'ISSUE_COUNT'),
    (1, 'IL_MASTER_REF', 1, 1, 'F', 'ILM/'), (1, 'IL_MASTER_REF', 2, 2, 'S', 'DOCUMENT_NO'),
    (1, 'IL_MASTER_REF', 3, 3, 'F', '/'), (1, 'IL_MASTER_REF', 4, 4, 'S', 'DOCUMENT_YEAR'),
    (1, 'IL_POLICY_REFERENCE', 1, 1, 'F', 'ILM/'), (1, 'IL_POLICY_REFERENCE', 2, 2, 'S', 'DOCUMENT_NO'), (1, 'IL_POLICY_REFERENCE', 3, 3, 'F', '/'),
    (1, 'IL_POLICY_REFERENCE', 4, 4, 'S', 'DOCUMENT_YEAR'), (1, 'IL_POLICY_REFERENCE', 5, 5, 'F', '-'), (1, 'IL_POLICY_REFERENCE', 6, 6, 'S', 'ISSUE_COUNT'),
    (1, 'IL_POL_MASTER_REF', 1, 1, 'F', 'ILM/'), (1, 'IL_POL_MASTER_REF', 2, 2, 'S', 'DOCUMENT_NO'),
    (1, 'IL_POL_MASTER_REF', 3, 3, 'F', '/'), (1, 'IL_POL_MASTER_REF', 4, 4, 'S', 'DOCUMENT_YEAR');
insert into glas_sub_prod_benefit_map_t (org_id, main_product_code, sub_product_code, mapping_type, benefit_code, default_tag, min_age, max_age,
    min_term, max_term, min_payment_term, max_payment_term, maturity_age, display_order, created_by, creation_date)
values (1, 13, 1301, 'B', 1, 'Y', 18, 65, 5, 30, 5, 30, 75, 1, 'seed', localtimestamp(0));

-- Underwriting periods of the individual life application (PeriodSetupService reads TK_PERIOD_SETUP_T for it).
insert into tk_period_setup_t (org_id, branch_id, application_id, fiscal_year, periond_number, start_period, from_date, to_date,
    undwt_status, claim_status, undwt_freeze_tag, claim_freeze_tag, status, created_by, creation_date)
select 1, 1, 13, y::varchar, 1, 'Y', make_date(y, 1, 1), make_date(y, 12, 31), 'O', 'O', 'N', 'N', 'O', 'seed', localtimestamp(0)
  from generate_series(2024, 2030) y;

-- Document statuses (IL_DOC_HEADER_T.UNDWT_STATUS, the DOC_STATUS_* codes of ProjectGlobalValues; in force: 8, 14, 15, 16),
-- underwriting decisions (UNDWT_DECISION_*, each with the status it gives), underwriting process types (PROCESS_*)
-- and history types (HISTORY_TYPE_*).
insert into il_doc_status_setup_t (org_id, status_code, status_desc, status_desc_print, active, is_inforce_status, monthly_process_tag) values
    (1, 1, 'Pending', 'Pending', 'Y', 'N', 'N'), (1, 2, 'Requirement', 'Requirement', 'Y', 'N', 'N'),
    (1, 4, 'Declined', 'Declined', 'Y', 'N', 'N'), (1, 5, 'Rejected', 'Rejected', 'Y', 'N', 'N'),
    (1, 6, 'NTU / Cancelled', 'Cancelled', 'Y', 'N', 'N'), (1, 7, 'Cancelled by Underwriter', 'Cancelled', 'Y', 'N', 'N'),
    (1, 8, 'In Force', 'In Force', 'Y', 'Y', 'Y'), (1, 9, 'Issuance Pending', 'Issuance Pending', 'Y', 'N', 'N'),
    (1, 10, 'Cancelled', 'Cancelled', 'Y', 'N', 'N'), (1, 11, 'PMD Hold', 'PMD Hold', 'Y', 'N', 'N'),
    (1, 14, 'In Force (In Force)', 'In Force', 'Y', 'Y', 'Y'), (1, 15, 'In Force (ANF)', 'In Force', 'Y', 'Y', 'Y'),
    (1, 16, 'Reinstated', 'Reinstated', 'Y', 'Y', 'Y'), (1, 17, 'ANF', 'ANF', 'Y', 'N', 'Y'),
    (1, 18, 'Paid Up (Auto)', 'Paid Up', 'Y', 'N', 'Y'), (1, 19, 'Lapse (Charged)', 'Lapse', 'Y', 'N', 'Y'),
    (1, 20, 'Lapse (Non Payment)', 'Lapse', 'Y', 'N', 'Y'), (1, 21, 'Paid Up (Requested)', 'Paid Up', 'Y', 'N', 'Y'),
    (1, 22, 'Surrender', 'Surrender', 'Y', 'N', 'N'), (1, 23, 'Lapse (Forfeited)', 'Lapse', 'Y', 'N', 'N'),
    (1, 24, 'Surrender with Lapse', 'Surrender', 'Y', 'N', 'N');
insert into il_decision_setup_t (org_id, decision_code, decision_desc, status_code, allow_deci_uw_pending) values
    (1, 1, 'Standard', 9, 'N'), (1, 2, 'Sub Standard', 9, 'N'), (1, 3, 'Declined', 4, 'N'), (1, 4, 'Postpone', 4, 'N'),
    (1, 5, 'Rejected', 5, 'N'), (1, 6, 'Cancel on Request', 6, 'N'), (1, 7, 'Cancel by Underwriter', 7, 'N'), (1, 8, 'Pending', 1, 'Y');
insert into il_undwt_process_type_setup_t (org_id, process_type_id, process_type_desc, cbc_tag) values
    (1, 1, 'Top-Up Request', 'N'), (1, 2, 'Reinstatement', 'N'), (1, 3, 'Hold / Release', 'N'), (1, 4, 'Financial Alteration', 'N');
insert into il_doc_history_type_t (history_type_id, history_type_desc)
select h.id, h.descr from (values (1, 'Status Changed'), (2, 'Decision Changed')) h(id, descr)
 where not exists (select 1 from il_doc_history_type_t t where t.history_type_id = h.id);

-- Reserve words the individual life jobs read (CacheManager.GetReserveWord throws when one is missing): the proposal
-- lock's mandatory tabs, underwriting's mandatory entries, numbering and allocation switches.
insert into sm_application_config_t (config_name, config_value)
select w.n, w.v from (values ('MANDATORY_FAMILY_HISTORY', 'N'), ('MANDATORY_INSURANCE_HISTORY', 'N'), ('MANDATORY_NEED_ANALYSIS', 'N'),
    ('BENEFICIARY_CNIC_MANDATORY', 'Y'), ('UNDWT_CBC_MANDATORY', 'N'), ('UNDWT_NOTES_MANDATORY', 'N'), ('UNDWT_RISK_PROF_MANDATORY', 'N'),
    ('SAME_DOC_NO_POLICY', 'Y'), ('RIDER_ALLOCATION', 'N'), ('ALT_DAY_END_CHECK', 'N'), ('SINGLE_ADVICE_FOR_UNIT_ALLOC', 'N'),
    ('LOCAL_CURRENCY_CODE', 'PKR'), ('PSD_EMAIL', 'psd@example.com')) w(n, v)
 where not exists (select 1 from sm_application_config_t c where c.config_name = w.n);

-- The agent that illustrations and proposals name (channel 1, model 1, partner 1): the illustration lookup
-- joins AM_AGENT_T. Agent ids of the agent setup continue after it (next number per organisation).
insert into am_agent_t (org_id, agent_id, agent_name, active) values (1, '1', 'House Agent', 'Y');
