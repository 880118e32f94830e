-- Individual Life (application 13), the jobs besides the proposal chain: setup rows they read.
-- Agency types of a commission cycle (IL_DOC_COMMISSION_CYCLE_T.AGENCY_TYPE; the commission cycle inquiry joins
-- GEN_PARAM_SETUPHD_T 'AGENCY TYPE' of the application it is given): P primary, O overriding.
insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active)
select 1, 13, coalesce((select max(setup_id) from gen_param_setuphd_t where org_id = 1 and application_id = 13), 0) + 1, 'AGENCY TYPE', 'Y'
 where not exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 13 and setup_name = 'AGENCY TYPE');
insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
select 1, 13, h.setup_id, v.n, v.abbr, v.descr, 'Y', v.n, case when v.n = 1 then 'Y' else 'N' end
  from gen_param_setuphd_t h, (values (1, 'P', 'Primary'), (2, 'O', 'Overriding')) v(n, abbr, descr)
 where h.org_id = 1 and h.application_id = 13 and h.setup_name = 'AGENCY TYPE'
   and not exists (select 1 from gen_param_setup_dtl_t d where d.org_id = 1 and d.application_id = 13 and d.setup_id = h.setup_id and d.abbreviation = v.abbr);
-- Allocation transaction types of organisation 1 (DocAllocationService.GetAllocationTransactionTypes; the top-up
-- allocation finds its premium type by code): the codes DocAllocationService names, active.
insert into il_alloc_trans_type_t (org_id, type_code, type_desc, active, display_order)
select 1, v.c, 'Type ' || v.c, 'Y', v.c
  from unnest(array[1, 2, 3, 4, 9, 11, 12, 13, 14, 23, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 37, 39, 40, 41, 42, 43, 46, 47, 48]) v(c)
 where not exists (select 1 from il_alloc_trans_type_t t where t.org_id = 1 and t.type_code = v.c);
-- A fund of organisation 1 (FUND_SETUP_T; a policy's funds TK_ILL_DOC_FUNDS join it, the top-up allocation splits by them).
insert into fund_setup_t (org_id, fund_code, fund_desc, abbreviation, active, fund_type, risk_profile, price_type, launch_date)
select 1, 1, 'Balanced Fund', 'BF', 'Y', 'O', 'M', 'B', date '2020-01-01'
 where not exists (select 1 from fund_setup_t where org_id = 1 and fund_code = 1);
-- A policy in force may take a top-up (DocHeaderUtilityILAS: IL_DOC_STATUS_SETUP_T.TOP_UP_TAG of its status): the in force
-- statuses 8, 14 (where the posting leaves a policy), 15 and 16.
update il_doc_status_setup_t set top_up_tag = 'Y' where org_id = 1 and is_inforce_status = 'Y';
-- The money transfer's ledger voucher (ILMoneyTransferService.CreateMoneyTransferVoucher): a journal voucher.
insert into sm_application_config_t (config_name, config_value)
select 'VOUCHER_TYPE_MONEY_TRANSFER', 'JV' where not exists (select 1 from sm_application_config_t where config_name = 'VOUCHER_TYPE_MONEY_TRANSFER');
