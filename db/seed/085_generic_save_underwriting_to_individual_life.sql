-- Generic-save child classes, underwriting to individual life: setup rows that no screen or route writes.

-- Service provider numbers (DBServiceChildServiceProviderSetup: DocHeaderUtility.GetNewSPNo, key SP_CODE of
-- ServiceProviderDataModel, numbered per organisation) and their reference numbers (GetNewSPRef, format SP_REFERENCE_NO:
-- "SP-", number).
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length)
select 1, 'SP_CODE', '6' where not exists (select 1 from num_gen_setup_hd_t x where x.org_id = 1 and x.numgen_id = 'SP_CODE');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc)
select 1, 'SP_CODE', '1', 'ORG_ID', 'C', 'Organisation'
where not exists (select 1 from num_gen_setup_dtl_t x where x.org_id = 1 and x.numgen_id = 'SP_CODE');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value)
select 1, 'SP_REFERENCE_NO', v.id, v.id, v.t, v.e from (values (1, 'F', 'SP-'), (2, 'S', 'SP_CODE')) v(id, t, e)
where not exists (select 1 from doc_ref_format_dtl_t x where x.org_id = 1 and x.code = 'SP_REFERENCE_NO');

-- A group life document's commission line of cycle 1 as the commission cycle process leaves it (agent 9051, full share
-- and one business share), on a document of 2019 that no numbering of this year reaches: the agency change
-- (DBServiceChildAgencyChange) and agent share (DBServiceChildAgentShares) entries offset it.
insert into glas_doc_commission_cycle_t (org_id, branch_id, product_code, sub_product_code, takaful_type, document_type, record_type,
    document_year, issue_count, endorsement_no, application_id, document_no, commission_cycle_id, serial_no, agent_code, shares,
    comm_percent_share, gross_contribution, commission_rate, commission_amount, posting_tag, created_by, creation_date)
select 1, 1, '11', 1101, 'G', 'P', 'O', '2019', '1', '0', '11', '000905', 1, 1, '9051', 10, 100, 50000, 20, 10000, 'N', 'seed', localtimestamp(0)
where not exists (select 1 from glas_doc_commission_cycle_t x where x.org_id = 1 and x.document_year = '2019' and x.document_no = '000905'
    and x.serial_no = 1);
