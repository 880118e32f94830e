-- Individual life main chain past the proposal (underwriting, policy issuance and posting, settlement) on plan 1301
-- of organisation 1 (030_ilas.sql): the setup rows these jobs read.

-- The admin's underwriting authority (DocHeaderUtilityILAS.CheckForAuthorityLimit on approval): a TSAR limit.
insert into il_undwt_auth_matrixhd_t (org_id, application_id, active, authority_type, record_type, username)
values (1, '13', 'Y', 'L', 'O', 'admin');
insert into il_undwt_auth_matrixdtl_t (org_id, application_id, active, authority_type, serial_no, tsar, authority_limit, username, created_by, creation_date)
values (1, '13', 'Y', 'L', 1, 100000000, 0, 'admin', 'seed', localtimestamp(0));

-- Ledger periods of organisation 1, branch 1 (PeriodSetupService.GetPeriodInfoFinancials: the receipt clearance
-- voucher and the policy posting's advices are dated in an open one), a year each.
insert into gl_period_setup_t (org_id, branch_id, fiscal_year, periond_number, start_period, from_date, to_date, status, freeze_tag, created_by, creation_date)
select 1, 1, y, 1, 'Y', make_date(y, 1, 1), make_date(y, 12, 31), 'O', 'N', 'seed', localtimestamp(0)
  from generate_series(2024, 2030) y
 where not exists (select 1 from gl_period_setup_t p where p.org_id = 1 and p.branch_id = 1 and p.fiscal_year = y);

-- The ledger voucher's reference (VoucherHeaderUtility.RefNoKey VOUCHER_REFERENCE): type-year-number, unless the
-- ledger's seed has given one.
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value)
select 1, 'VOUCHER_REFERENCE', f.id, f.id, f.t, f.v
  from (values (1, 'S', 'VOUCHER_TYPE'), (2, 'F', '-'), (3, 'S', 'FISCAL_YEAR'), (4, 'F', '-'), (5, 'S', 'VOUCHER_NO')) f(id, t, v)
 where not exists (select 1 from doc_ref_format_dtl_t d where d.org_id = 1 and d.code = 'VOUCHER_REFERENCE');

-- The individual life ledger accounts (reserve words IL_CODE_*, GL_CODE_*, read by the receipt clearance voucher, the
-- policy posting and the settlement): bank, proposal and policy suspense (regular and top-up), refunds and payables,
-- each a leaf of the chart of accounts of organisation 1; the bank account the receipts go to (code 1); and the
-- subledger types the voucher lines carry (SL_TYPE_*).
insert into chart_of_account_gl_t (org_id, coa_code, coa_desc, coa_level, coa_active, coa_type, coa_nature, auto_tag, sl_mandatory_tag, created_by, creation_date)
select 1, a.code, a.descr, 5, 'Y', 'D', a.nature, 'N', 'N', 'seed', localtimestamp(0)
  from (values ('1301001', 'IL Bank Account', 'A'), ('1301101', 'IL Proposal Suspense', 'L'), ('1301102', 'IL Policy Suspense', 'L'),
               ('1301103', 'IL Top-Up Proposal Suspense', 'L'), ('1301104', 'IL Top-Up Policy Suspense', 'L'),
               ('1301105', 'IL Suspense Refund Payable', 'L'), ('1301106', 'IL Surrender Refund Payable', 'L'),
               ('1301107', 'IL Zakat Payable', 'L'), ('1301108', 'IL Money Transfer Suspense', 'L'),
               ('1301109', 'IL Duplicate PMD Charges', 'I'), ('1301110', 'IL Commission Provision', 'L'),
               ('1301111', 'IL Commission Payable', 'L')) a(code, descr, nature)
 where not exists (select 1 from chart_of_account_gl_t c where c.org_id = 1 and c.coa_code = a.code);
insert into gl_bank_account_t (org_id, bank_account_code, account_code, account_title, account_status, account_type, coa_code)
values (1, '1', '1', 'Individual Life Collections', 'A', 'C', '1301001');
insert into sm_application_config_t (config_name, config_value)
select w.n, w.v from (values ('IL_CODE_PROPOSAL_SUSP', '1301101'), ('IL_CODE_POLICY_SUSP', '1301102'),
    ('IL_CODE_TOPUP_PROPOSAL_SUSP', '1301103'), ('IL_CODE_TOPUP_POLICY_SUSP', '1301104'), ('GL_CODE_PROPOSAL_SUSP', '1301101'),
    ('GL_CODE_POLICY_SUSP', '1301102'), ('IL_CODE_SUSP_REFUND', '1301105'), ('IL_CODE_SURR_REFUND', '1301106'),
    ('IL_CODE_ZAKAT_PAYABLE', '1301107'), ('IL_CODE_MONEY_TRANSFER_SUSP', '1301108'), ('IL_CODE_DUPLICATE_PMD_CHARGE', '1301109'),
    ('GL_CODE_COMMISSION_PROV', '1301110'), ('GL_CODE_COMMISSION_CYCLE_PAYABLE', '1301111'),
    ('SL_TYPE_CLIENT', 'CLT'), ('SL_TYPE_POLICY', 'POL'), ('SL_TYPE_AGENT', 'AGT')) w(n, v)
 where not exists (select 1 from sm_application_config_t c where c.config_name = w.n);

-- The ledger dimensions of an individual life document (DocHeaderUtilityILAS: business unit from the branch, line of
-- business from the application).
update tk_branch_setup_t set bu = '01' where org_id = 1 and branch_id = 1 and bu is null;
insert into sm_application_lob_map_t (org_id, application_id, lob)
select 1, '13', 'IL' where not exists (select 1 from sm_application_lob_map_t m where m.org_id = 1 and m.application_id::text = '13');

-- Plan 1301 books to the head office cost centre '01' (DocHeaderUtilityILAS.GetCostCenterFromProduct; the centre
-- itself is in 050_agency_gl.sql).
update glas_sub_product_setup_t set cost_center_code = '01' where org_id = 1 and main_product_code = 13 and sub_product_code = 1301;

-- The accounting matrices the receipt clearance and the policy posting call by name (DocHeaderUtilityILAS.CallMatrix):
-- plainest form, a header without lines, so the call finds its matrix and books no advice of its own (the clearance
-- voucher carries the receipt's ledger entries).
insert into gl_account_matrix_hd_t (org_id, matrix_id, matrix_desc, advice_code, active, reversal_tag, display_order)
select 1, m.id, m.descr, 'JV', 'Y', 'N', m.n
  from (values ('ULIP_PR_CUSTOM_ACCOUNTING', 'IL receipt clearance (custom accounting)', 1),
               ('ULIP_PROPOSAL_TO_POLICY_SUSPENSE', 'IL proposal suspense to policy suspense', 2),
               ('ULIP_STAMP_DUTY', 'IL stamp duty', 3)) m(id, descr, n)
 where not exists (select 1 from gl_account_matrix_hd_t h where h.org_id = 1 and h.matrix_id = m.id);

-- Mortality rates of plan 1301's basic benefit (RatingService: GetRiderRate M_RATE, GetRIRate RI_RATE, the extra
-- mortality rates EM_RATE / RI_EM_RATE; per thousand of the sum covered), ages 18 to 75, both genders, rising with age;
-- the rider is not term wise (year 1), the extra mortality lookup keys on the term, so years 1 to 30.
insert into glas_sub_prod_mort_rt_t (org_id, main_product_code, sub_product_code, benefit_code, m_age, gender, m_year, m_rate, ri_rate,
    em_rate, ri_em_rate, rate_code, created_by, creation_date)
select 1, 13, 1301, 1, a, g, y, round(0.8 + (a - 18) * 0.05, 2), round((0.8 + (a - 18) * 0.05) * 0.6, 2), 0, 0, 1, 'seed', localtimestamp(0)
  from generate_series(18, 75) a, (values ('M'), ('F')) s(g), generate_series(1, 30) y
 where not exists (select 1 from glas_sub_prod_mort_rt_t r where r.org_id = 1 and r.sub_product_code = 1301 and r.benefit_code = 1);

-- The settlement's payable advice (SettlementEntryILService.CreateAdvice: reserve word ADV_TYPE_SETT_PAYABLE, an advice
-- type of GL_ADVICE_TYPE_T, numbered per organisation, branch, advice type and fiscal year: AdviceHeaderUtility ADVICE_NO).
insert into gl_advice_type_t (org_id, advice_type, advice_description, active, auto_tag, knockoff_tag, advice_payment_type, target_voucher_type)
select 1, 'SP', 'Settlement Payable', 'Y', 'Y', 'N', 'P', 'JV' where not exists (select 1 from gl_advice_type_t a where a.org_id = 1 and a.advice_type = 'SP');
insert into sm_application_config_t (config_name, config_value)
select 'ADV_TYPE_SETT_PAYABLE', 'SP' where not exists (select 1 from sm_application_config_t c where c.config_name = 'ADV_TYPE_SETT_PAYABLE');
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length)
select 1, 'ADVICE_NO', '6' where not exists (select 1 from num_gen_setup_hd_t n where n.org_id = 1 and n.numgen_id = 'ADVICE_NO');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc)
select 1, 'ADVICE_NO', d.id, d.col, 'C', d.descr
  from (values ('1', 'ORG_ID', 'Organisation'), ('2', 'BRANCH_ID', 'Branch'), ('3', 'ADVICE_TYPE', 'Advice type'), ('4', 'FISCAL_YEAR', 'Fiscal year')) d(id, col, descr)
 where not exists (select 1 from num_gen_setup_dtl_t n where n.org_id = 1 and n.numgen_id = 'ADVICE_NO');

-- Plan 1301 is term based (product_type_il 2): the allocation on the policy's posting charges only the transaction types
-- marked term wise, so the premium (type 1) is; it puts the policy in force (DocAllocationService.PrepareAndInsertAllocations).
update il_alloc_trans_type_t set term_wise_tag = 'Y' where org_id = 1 and type_code = 1 and term_wise_tag is null;

-- Two riders of plan 1301 (benefits 2 and 3 of application 13: GLAS_BENEFIT_SETUP_T, mapped to the plan as riders 'R' in
-- GLAS_SUB_PROD_BENEFIT_MAP_T, each its own group, a wakala of 20 per cent: RatingService.GetWakalaPercent), so an
-- illustration carries them (IllustrationHeaderUtility.SaveRiders) into the proposal and the policy. The illustration's
-- calculation (IllustrationService.CalculationProcess) takes each rider's sum covered on the sum covered basis (calculation
-- type 1: a per cent of the main plan's sum covered, offered by GLAS_SUB_PROD_BNF_SA_T) and its contribution as the sum
-- covered times the rider's mortality rate (per unit of the sum covered, rising with age as the basic benefit's).
insert into glas_benefit_setup_t (org_id, application_id, active, benefit_code, benefit_desc, benefit_type_code, nature_code, short_name, calculation_type_il)
select 1, '13', 'Y', b.code, b.descr, 1, 'L', b.short, 1
  from (values (2, 'Accidental death rider', 'ADB'), (3, 'Family income rider', 'FIB')) b(code, descr, short)
 where not exists (select 1 from glas_benefit_setup_t s where s.org_id = 1 and s.application_id::text = '13' and s.benefit_code = b.code);
insert into glas_sub_prod_benefit_map_t (org_id, main_product_code, sub_product_code, mapping_type, benefit_code, group_code, default_tag, min_age, max_age,
    min_term, max_term, min_payment_term, max_payment_term, maturity_age, display_order, wakala_percent, created_by, creation_date)
select 1, 13, 1301, 'R', b, b, 'N', 18, 65, 5, 30, 5, 30, 75, b, 20, 'seed', localtimestamp(0)
  from generate_series(2, 3) b
 where not exists (select 1 from glas_sub_prod_benefit_map_t m where m.org_id = 1 and m.sub_product_code = 1301 and m.benefit_code = b);
insert into glas_sub_prod_mort_rt_t (org_id, main_product_code, sub_product_code, benefit_code, m_age, gender, m_year, m_rate, ri_rate,
    em_rate, ri_em_rate, rate_code, created_by, creation_date)
select 1, 13, 1301, b, a, g, y, round(0.8 + (a - 18) * 0.05, 2) / 1000, round((0.8 + (a - 18) * 0.05) * 0.6, 2) / 1000, 0, 0, 1, 'seed', localtimestamp(0)
  from generate_series(2, 3) b, generate_series(18, 75) a, (values ('M'), ('F')) s(g), generate_series(1, 30) y
 where not exists (select 1 from glas_sub_prod_mort_rt_t r where r.org_id = 1 and r.sub_product_code = 1301 and r.benefit_code = b);
insert into glas_sub_prod_bnf_sa_t (org_id, main_product_code, sub_product_code, benefit_code, sa_percent, default_tag, created_by, creation_date)
select 1, 13, 1301, b, p, case when p = 100 then 'Y' else 'N' end, 'seed', localtimestamp(0)
  from generate_series(2, 3) b, (values (50), (100)) s(p)
 where not exists (select 1 from glas_sub_prod_bnf_sa_t t where t.org_id = 1 and t.sub_product_code = 1301 and t.benefit_code = b);

-- The house agent (agent 1 of channel 1, model 1, partner 1) as a sales agent of designation level 1, and plan 1301's
-- commission rate for it: 10 per cent of a regular contribution (2 of a top-up), basic and fixed ('F': not deferred), for
-- the first policy year (ProposalEntryService.GetCommissionsFromProduct, GetAgentDesignationInfo, GetLevelCommissionRate).
-- So the allocation on a policy's posting writes the agent's commission cycle (DocAllocationService.InsertInCommissionCycle),
-- which the commission cycle process takes.
insert into am_designation_t (org_id, designation_id, designation_level, designation_name, created_by, creation_date)
select 1, 101, 1, 'IL Sales Agent', 'seed', localtimestamp(0)
 where not exists (select 1 from am_designation_t d where d.org_id = 1 and d.designation_id = 101);
insert into am_agent_channel_model_t (org_id, agent_id, channel_id, model_id, partner_id, active, created_by, creation_date)
select 1, '1', 1, 1, 1, 'Y', 'seed', localtimestamp(0)
 where not exists (select 1 from am_agent_channel_model_t m where m.org_id = 1 and m.agent_id = '1' and m.channel_id = 1 and m.model_id = 1);
insert into am_agent_designation_t (org_id, agent_id, channel_id, designation_id, model_id, partner_id, created_by, creation_date)
select 1, '1', 1, 101, 1, 1, 'seed', localtimestamp(0)
 where not exists (select 1 from am_agent_designation_t d where d.org_id = 1 and d.agent_id = '1' and d.channel_id = 1 and d.model_id = 1);
insert into il_sub_prod_comm_setuphd_t (org_id, header_id, main_product_code, sub_product_code, channel_id, model_id, effective_start_date, term_wise_tag)
select 1, 1, 13, 1301, 1, 1, timestamp '2024-01-01 00:00:00', 'N'
 where not exists (select 1 from il_sub_prod_comm_setuphd_t h where h.org_id = 1 and h.sub_product_code = 1301);
insert into ilas_sub_prod_comm_setup_t (org_id, header_id, comm_rate_id, main_product_code, sub_product_code, distributin_channel, channel_model,
    designation_model, designation_level, policy_term, rate, rate_topup, commission_nature, commission_type, jump_tag, bus_credit_adhoc,
    bus_credit_regular, effective_start_date)
select 1, 1, 1, 13, 1301, 1, 1, '101', 1, 1, 10, 2, 'B', 'F', 'N', 100, 100, timestamp '2024-01-01 00:00:00'
 where not exists (select 1 from ilas_sub_prod_comm_setup_t s where s.org_id = 1 and s.sub_product_code = 1301);
-- The commission cycle's advices (ILCommissionCycleProcessService.CreateAdvice: reserve words IL_ADV_TYPE_COMM_CYCLE_PAYABLE
-- and _RECEIVABLE, advice types of GL_ADVICE_TYPE_T).
insert into gl_advice_type_t (org_id, advice_type, advice_description, active, auto_tag, knockoff_tag, advice_payment_type, target_voucher_type)
select 1, a.t, a.d, 'Y', 'Y', 'N', a.p, 'JV' from (values ('CP', 'Commission Cycle Payable', 'P'), ('CR', 'Commission Cycle Receivable', 'R')) a(t, d, p)
 where not exists (select 1 from gl_advice_type_t g where g.org_id = 1 and g.advice_type = a.t);
insert into sm_application_config_t (config_name, config_value)
select w.n, w.v from (values ('IL_ADV_TYPE_COMM_CYCLE_PAYABLE', 'CP'), ('IL_ADV_TYPE_COMM_CYCLE_RECEIVABLE', 'CR')) w(n, v)
 where not exists (select 1 from sm_application_config_t c where c.config_name = w.n);
-- The allocation types the commission cycle's lists name (IL_ALLOC_TYPE_SETUP_T: DocAllocationService.ALLOCATION_TYPE_*).
insert into il_alloc_type_setup_t (org_id, type_code, type_desc, report_code)
select 1, a.c, a.d, a.r from (values (1, 'Regular Contribution', 'RC'), (2, 'Ad hoc Contribution', 'AC')) a(c, d, r)
 where not exists (select 1 from il_alloc_type_setup_t t where t.org_id = 1 and t.type_code = a.c);
