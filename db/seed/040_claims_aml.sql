-- Claims, AML, investment and travel: one application per area and the menu entries of their pages.
-- Risk management has no pages, so it gets no application.
select pg_temp.seed_app(30, 'Claims', 'CLM');
select pg_temp.seed_app(31, 'Anti Money Laundering', 'AML');
select pg_temp.seed_app(32, 'Investment', 'INV');
select pg_temp.seed_app(33, 'Travel', 'TRV');

select pg_temp.seed_menu(30, 'Claims', 'Claim Registration', 'ClaimEntity/ClaimRegistration.aspx');
select pg_temp.seed_menu(30, 'Claims', 'Claim Processing', 'ClaimEntity/ClaimProcessing.aspx');
select pg_temp.seed_menu(30, 'Claims', 'Claim Documents of the Insured', 'ClaimEntity/DocumentClaimInsuredEntity.aspx');
select pg_temp.seed_menu(30, 'IL Claims', 'IL Claim Registration', 'ILClaim/ILClaimRegistration.aspx');
select pg_temp.seed_menu(30, 'IL Claims', 'IL Claim Processing', 'ILClaim/ILClaimProcessing.aspx');
select pg_temp.seed_menu(30, 'GH Claims', 'GH Claim Registration', 'GHCLaims/GHClaimRegistration.aspx');
select pg_temp.seed_menu(30, 'GH Claims', 'GH Claim Processing', 'GHCLaims/GHClaimProcessing.aspx');
select pg_temp.seed_menu(30, 'Claim Live Utility', 'Claim Live Upload Utility', 'ClaimLiveUtility/ClaimLiveUploadUtility.aspx');

select pg_temp.seed_menu(31, 'AML', 'AML List Selection', 'AML/ListSelect.aspx');
select pg_temp.seed_menu(31, 'AML', 'UN Sanctions List', 'AML/UNList.aspx');
select pg_temp.seed_menu(31, 'AML', 'EU Sanctions List', 'AML/EUList.aspx');
select pg_temp.seed_menu(31, 'AML', 'UK Sanctions List', 'AML/UKList.aspx');
select pg_temp.seed_menu(31, 'AML', 'US Sanctions List', 'AML/USList.aspx');
select pg_temp.seed_menu(31, 'AML', 'PEP List', 'AML/PEPList.aspx');
select pg_temp.seed_menu(31, 'AML', 'NACTA List', 'AML/NACTAList.aspx');
select pg_temp.seed_menu(31, 'AML', 'UN Entity Details', 'AML/EntityDetails.aspx');
select pg_temp.seed_menu(31, 'AML', 'EU Entity Details', 'AML/EntityDetails_EU.aspx');
select pg_temp.seed_menu(31, 'AML', 'UK Entity Details', 'AML/EntityDetails_UK.aspx');
select pg_temp.seed_menu(31, 'AML', 'US Entity Details', 'AML/EntityDetails_US.aspx');
select pg_temp.seed_menu(31, 'AML', 'PEP Entity Details', 'AML/EntityDetails_PEP.aspx');
select pg_temp.seed_menu(31, 'AML', 'AML Web Crawling', 'AML/WebCrawlingTest.aspx');

select pg_temp.seed_menu(32, 'Investment', 'Share Issuing Company Setup', 'Investment/ShareIssuingCompanySetup.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Mutual Fund Setup', 'Investment/MutualFundSetup.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Order Entry', 'Investment/OrderEntry.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Order Execution', 'Investment/OrderExecution.aspx');
select pg_temp.seed_menu(32, 'Investment', 'My Portfolios', 'Investment/MyPortfolios.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Pledge Entry', 'Investment/PledgeEntry.aspx');
select pg_temp.seed_menu(32, 'Investment', 'TFC Entry', 'Investment/TFCEntry.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Dividend Receipt', 'Investment/DividendReceipt.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Bonus / Right Certificate Setup', 'Investment/BonusRightCertificateSetup.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Distinctive Certificate Numbers Entry', 'Investment/DistinctiveCertificateNumbersEntry.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Investment Opening Balances', 'Investment/InvestmentOpeningBalances.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Due Coupon List Inquiry', 'Investment/DueCouponlistInquiry.aspx');
select pg_temp.seed_menu(32, 'Investment', 'Maturity List Inquiry', 'Investment/MaturityListInquiry.aspx');

-- A fund that the mutual fund setup screen offers for its key (INVCommonService.GetFundKeysFiltered reads
-- MF_ENTITY_HEADER_T, which no screen writes); the screen then saves it into MUTUAL_FUND_SETUP_T, the funds list.
insert into mf_entity_header_t (fund_key, fund_name) values ('1', 'Income Fund');

select pg_temp.seed_menu(33, 'Travel Setups', 'Travel Benefit Setup', 'TravelSetups/BenefitSetup.aspx');
select pg_temp.seed_menu(33, 'Travel Setups', 'Travel Plan Setup', 'TravelSetups/PlanSetup.aspx');
select pg_temp.seed_menu(33, 'Travel Setups', 'Travel Invoice Process', 'TravelSetups/TravelInvoiceProcess.aspx');
select pg_temp.seed_menu(33, 'Travel Setups', 'Travel Invoice Inquiry', 'TravelSetups/TravelInvoiceInquiry.aspx');
select pg_temp.seed_menu(33, 'Travel Setups', 'Travel Payment Receipt', 'TravelSetups/TravelPaymentReceipt.aspx');

-- The admin as an approved travel agent (TravelPolicyService.GetApprovedAgents, the agent list of the travel invoice and
-- receipt screens; no screen registers agents): the admin already has the organisation and branch mappings by user name
-- that an approval makes.
insert into agent_registration_t (agent_id, username, is_approved) values (1, 'admin', 'Y');

-- The required field of the travel benefit setup screen (its container), checked by DBService.CheckMandatoryValues.
insert into sm_mandatory_fields_t (org_id, container_id, field_id, field_label, table_name, visible)
values (1, 'TravelBenefitSetup', 'BENEFIT_DESC', 'Benefit', 'TRAVEL_BENEFIT_T', 'Y');

-- Claim periods of the claims application (PeriodSetupService reads TK_PERIOD_SETUP_T for the claim's application).
insert into tk_period_setup_t (org_id, branch_id, application_id, fiscal_year, periond_number, start_period, from_date, to_date,
    undwt_status, claim_status, undwt_freeze_tag, claim_freeze_tag, status, created_by, creation_date)
select 1, 1, 30, y::varchar, 1, 'Y', make_date(y, 1, 1), make_date(y, 12, 31), 'O', 'O', 'N', 'N', 'O', 'seed', localtimestamp(0)
  from generate_series(2024, 2030) y;

-- Claim numbers (ClaimRegistrationUtility.GetNewDocNo: key CLAIM_NO, one series per organisation, branch, product,
-- application and claim year) and claim reference numbers (CLAIM_REFERENCE, IL_CLAIM_REFERENCE, GH_CLAIM_REFERENCE).
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'CLAIM_NO', '6');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc) values
    (1, 'CLAIM_NO', '1', 'ORG_ID', 'C', 'Organisation'),
    (1, 'CLAIM_NO', '2', 'BRANCH_ID', 'C', 'Branch'),
    (1, 'CLAIM_NO', '3', 'SUB_PRODUCT_CODE', 'C', 'Product'),
    (1, 'CLAIM_NO', '4', 'APPLICATION_ID', 'C', 'Application'),
    (1, 'CLAIM_NO', '5', 'CLAIM_YEAR', 'C', 'Claim year');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'CLAIM_REFERENCE', 1, 1, 'F', 'CLM-'),
    (1, 'CLAIM_REFERENCE', 2, 2, 'S', 'LOSS_TYPE'),
    (1, 'CLAIM_REFERENCE', 3, 3, 'F', '-'),
    (1, 'CLAIM_REFERENCE', 4, 4, 'S', 'CLAIM_YEAR'),
    (1, 'CLAIM_REFERENCE', 5, 5, 'F', '-'),
    (1, 'CLAIM_REFERENCE', 6, 6, 'S', 'CLAIM_NO'),
    (1, 'IL_CLAIM_REFERENCE', 1, 1, 'F', 'ILC-'),
    (1, 'IL_CLAIM_REFERENCE', 2, 2, 'S', 'CLAIM_YEAR'),
    (1, 'IL_CLAIM_REFERENCE', 3, 3, 'F', '-'),
    (1, 'IL_CLAIM_REFERENCE', 4, 4, 'S', 'CLAIM_NO'),
    (1, 'GH_CLAIM_REFERENCE', 1, 1, 'F', 'GHC-'),
    (1, 'GH_CLAIM_REFERENCE', 2, 2, 'S', 'CLAIM_YEAR'),
    (1, 'GH_CLAIM_REFERENCE', 3, 3, 'F', '-'),
    (1, 'GH_CLAIM_REFERENCE', 4, 4, 'S', 'CLAIM_NO');

-- General parameters of the claims application that the claim screens' SQL joins by name (GEN_PARAM_SETUPHD_T by
-- application id): the assessment statuses (ClaimProcessingService.GetClaimAssessment), the claim cancellation and
-- reopen reasons.
select pg_temp.seed_param(30, 'ASSESSMENT STATUS', 'P=Pending|A=Approved|R=Rejected|D=Declined|C=Cancelled');

-- Individual life claims (ILCLaimService, ILClaimProcessingService: the claim rows carry the policy's application 13):
-- a policy in force may be claimed (IL_DOC_STATUS_SETUP_T.CLAIM_TAG of every in-force status, 14 where the posting leaves it), the death loss type of the
-- policy's application with its benefit type and the plan's basic benefit (GetILBenefits joins GP_LOSS_TYPE_SETUP_T,
-- LOSS_TYPE_BENEFIT_TYPE_MAP_T, BENEFIT_TYPE_T and GLAS_BENEFIT_SETUP_T), and the assessment statuses (GetILClaimAssessment).
update il_doc_status_setup_t set claim_tag = 'Y' where org_id = 1 and is_inforce_status = 'Y';
insert into gp_loss_type_setup_t (org_id, application_id, loss_nature, loss_type_code, title) values (1, '13', 'N', '1', 1);
insert into benefit_type_t (org_id, application_id, active, benefit_type_code, benefit_type_short_desc, benefit_type_title, death_benefit)
values (1, '13', 'Y', 1, 'DEATH', 'Death', 'Y');
insert into loss_type_benefit_type_map_t (org_id, application_id, benefit_name, loss_type_code) values (1, '13', 1, 1);
insert into glas_benefit_setup_t (org_id, application_id, active, benefit_code, benefit_desc, benefit_type_code, nature_code, short_name)
values (1, '13', 'Y', 1, 'Basic death benefit', 1, 'L', 'DB');
select pg_temp.seed_param(13, 'ASSESSMENT STATUS', 'P=Pending|A=Approved|R=Rejected|D=Declined|C=Cancelled');

-- Group claims of the claims application 30 (ClaimRegistrationService.GetBenefitDetail joins GP_LOSS_TYPE_SETUP_T,
-- LOSS_TYPE_BENEFIT_TYPE_MAP_T, GLAS_BENEFIT_SETUP_T and BENEFIT_TYPE_T by the policy's application): the death loss
-- type (code 1, nature N) with its benefit type and the life benefit that a claim of that loss lists.
insert into gp_loss_type_setup_t (org_id, application_id, loss_nature, loss_type_code, title) values (1, '30', 'N', '1', 1);
insert into benefit_type_t (org_id, application_id, active, benefit_type_code, benefit_type_short_desc, benefit_type_title, death_benefit)
values (1, '30', 'Y', 1, 'DEATH', 'Death', 'Y');
insert into loss_type_benefit_type_map_t (org_id, application_id, benefit_name, loss_type_code) values (1, '30', 1, 1);
insert into glas_benefit_setup_t (org_id, application_id, active, benefit_code, benefit_desc, benefit_type_code, nature_code, short_name)
values (1, '30', 'Y', 1, 'Death benefit', 1, 'L', 'DB');
