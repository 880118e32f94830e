-- Upload utility setups on documents and receipts: setup rows that no screen or route writes.

-- The group life period screen's update (DBServiceChildPeriodGLAS.BeforeUpdate) reads whether closing a period checks
-- for unposted documents; not checked.
insert into sm_application_config_t (config_name, config_value)
select v.n, v.v from (values ('GLAS_UNPOST_CHECK', 'N')) v(n, v)
where not exists (select 1 from sm_application_config_t c where c.config_name = v.n);

-- Provisional receipt numbers of group life (BulkReceiptUploadPRGL: VoucherHeaderUtility.GetNewPRGLNo, key RECEIPT_NO of
-- ProvisionalReceiptHeaderModel, numbered per organisation, branch, year and month of the receipt) and their reference
-- numbers (GetPRGLRefNo, format PR_REFERENCE: "PR-", year, month, number).
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length)
select 1, 'RECEIPT_NO', '6' where not exists (select 1 from num_gen_setup_hd_t x where x.org_id = 1 and x.numgen_id = 'RECEIPT_NO');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc)
select 1, 'RECEIPT_NO', v.id, v.c, 'C', v.d from (values ('1', 'ORG_ID', 'Organisation'), ('2', 'BRANCH_ID', 'Branch'), ('3', 'PR_YEAR', 'Year'),
    ('4', 'PR_MONTH', 'Month')) v(id, c, d)
where not exists (select 1 from num_gen_setup_dtl_t x where x.org_id = 1 and x.numgen_id = 'RECEIPT_NO' and x.numgen_dtl_id = v.id);
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value)
select 1, 'PR_REFERENCE', v.id, v.id, v.t, v.e from (values (1, 'F', 'PR-'), (2, 'S', 'PR_YEAR'), (3, 'F', '-'), (4, 'S', 'PR_MONTH'), (5, 'F', '-'),
    (6, 'S', 'RECEIPT_NO')) v(id, t, e)
where not exists (select 1 from doc_ref_format_dtl_t x where x.org_id = 1 and x.code = 'PR_REFERENCE' and x.display_order = v.id);

-- Provisional receipt numbers of individual life (BulkReceiptUploadPRIL: VoucherHeaderUtility.GetNewPRILNo, key IL_RECEIPT_NO
-- of ProvisionalReceiptILHeaderModel, numbered per organisation, branch, application, year and month of the receipt) and
-- their reference numbers (GetPRILRefNo, format IL_PR_REFERENCE: "PR-IL-", year, month, number). Nine digits: the IL chain
-- (IlasChainTests) enters its proposal's receipt with a nine-digit number of the same year and month.
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length)
select 1, 'IL_RECEIPT_NO', '9' where not exists (select 1 from num_gen_setup_hd_t x where x.org_id = 1 and x.numgen_id = 'IL_RECEIPT_NO');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc)
select 1, 'IL_RECEIPT_NO', v.id, v.c, 'C', v.d from (values ('1', 'ORG_ID', 'Organisation'), ('2', 'BRANCH_ID', 'Branch'), ('3', 'APPLICATION_ID', 'Application'),
    ('4', 'PR_YEAR', 'Year'), ('5', 'PR_MONTH', 'Month')) v(id, c, d)
where not exists (select 1 from num_gen_setup_dtl_t x where x.org_id = 1 and x.numgen_id = 'IL_RECEIPT_NO' and x.numgen_dtl_id = v.id);
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value)
select 1, 'IL_PR_REFERENCE', v.id, v.id, v.t, v.e from (values (1, 'F', 'PR-IL-'), (2, 'S', 'PR_YEAR'), (3, 'F', '-'), (4, 'S', 'PR_MONTH'), (5, 'F', '-'),
    (6, 'S', 'RECEIPT_NO')) v(id, t, e)
where not exists (select 1 from doc_ref_format_dtl_t x where x.org_id = 1 and x.code = 'IL_PR_REFERENCE' and x.display_order = v.id);

-- A payable ledger account that advices are knocked off against (the bulk knock-off screen lists only advice lines on an
-- account with KNOCKOFF_TAG 'Y': BulkKnockoffPaymentService.GetAdviceData); no screen or route sets the tag.
insert into chart_of_account_gl_t (org_id, coa_code, coa_desc, coa_level, coa_active, coa_type, coa_nature, auto_tag, sl_mandatory_tag, knockoff_tag,
    created_by, creation_date)
select 1, '1301201', 'Sundry Payables (knock-off)', 5, 'Y', 'D', 'L', 'N', 'N', 'Y', 'seed', localtimestamp(0)
 where not exists (select 1 from chart_of_account_gl_t c where c.org_id = 1 and c.coa_code = '1301201');
