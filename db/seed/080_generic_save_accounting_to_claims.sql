-- Generic-save child classes, accounting to claims: setup rows that no screen or route of this project writes.

-- A group health document's benefit (GHAS_DOC_BENEFIT_T, written by the document entry of group health) with its
-- per-member limit 10000 and peril limit 50000, which its relation-wise family limits
-- (DBServiceChildBenGHBenFamily) share: document 808001 of 2026.
insert into ghas_doc_benefit_t (org_id, branch_id, product_code, sub_product_code, takaful_type, document_type, record_type, document_year,
    issue_count, endorsement_no, application_id, document_no, gh_benefit_code, plan_code, benefit_limit, peril_limit, created_by, creation_date)
select 1, 1, '1', 1, 'G', 'P', 'O', '2026', '1', '0', '1', '808001', 1, '1', 10000, 50000, 'seed', localtimestamp(0)
where not exists (select 1 from ghas_doc_benefit_t x where x.org_id = 1 and x.document_no = '808001' and x.gh_benefit_code = 1);

-- A claim intimation (claim 808001 of 2026, status R) with one required document already cleared (status C), for
-- the claim attachment (DBServiceChildClaimAttachment): its file stamps the document's receive date and, no document
-- being pending, moves the claim to status I.
insert into tk_claim_intimation_t (org_id, branch_id, application_id, sub_product_code, claim_year, claim_no, claim_status, created_by, creation_date)
select 1, 1, 1, 1, '2026', '808001', 'R', 'seed', localtimestamp(0)
where not exists (select 1 from tk_claim_intimation_t x where x.org_id = 1 and x.claim_no = '808001' and x.claim_year = '2026');
insert into tk_claim_req_documents_t (org_id, branch_id, application_id, sub_product_code, claim_year, claim_no, attachment_code, attachment_desc,
    status, created_by, creation_date)
select 1, 1, '1', 1, '2026', '808001', 1, 'Death certificate', 'C', 'seed', localtimestamp(0)
where not exists (select 1 from tk_claim_req_documents_t x where x.org_id = 1 and x.claim_no = '808001' and x.claim_year = '2026' and x.attachment_code = 1);

-- The supervisors' commission percentages (TK_COMM_SLAB_DTL_T, type O: 2 for the first level, 1 for the second) of slab 1
-- of sub product 808001, which a document's primary agent commission (DBServiceChildAgentComission.AfterSave) gives the
-- agent's supervisors; the slab itself (TK_COMMISSION_SLAB_T) is saved by the case through its own class.
insert into tk_comm_slab_dtl_t (org_id, application_id, main_product_code, sub_product_code, slab_id, agency_type, comm_type, level_id, comm_percentage)
select 1, '1', 1, 808001, '1', 'P', 'O', v.l, v.p from (values (1, 2), (2, 1)) v(l, p)
where not exists (select 1 from tk_comm_slab_dtl_t x where x.org_id = 1 and x.sub_product_code = 808001 and x.slab_id = '1' and x.level_id = v.l);
