-- Group life: setup rows the group life jobs read. Application 11 (GLAS_APP_ID) and the
-- document numbering come from 050_agency_gl.sql.

-- Document types (DOCUMENT_TYPE_SETUP_T): the commission cycle entry and share lists join them.
insert into document_type_setup_t (org_id, document_type, description)
select 1, t, d from (values ('P', 'Policy'), ('Q', 'Quotation')) v(t, d)
where not exists (select 1 from document_type_setup_t x where x.org_id = 1 and x.document_type = v.t);

-- An underwriting requirement with its two details (UnderWritngService.InsertChildRecords copies the details onto the
-- member; DocumentEntryService.GetDocMedicalRequirements lists the member's requirements with their description).
insert into glas_undwt_req_setup_t (org_id, application_id, req_code, req_type_code, description, short_desc, active)
values (1, '11', 7, 1, 'Medical Examination', 'ME', 'Y');
insert into glas_undwt_req_dtl_setup_t (org_id, req_code, req_dtl_code, medical_test_code, description, short_desc, active) values
    (1, 7, '1', 1, 'Blood Test', 'BT', 'Y'),
    (1, 7, '2', 2, 'ECG', 'ECG', 'Y');

-- A group life document's reference number names its endorsement: an alteration (CreateAlteration) is a new row of
-- the same document under its own reference number, and the document services find a document by reference number
-- and record type alone (InsuredItemsUploadService.GetDocObj). Appended to the POLICY_REFERENCE format of
-- 050_agency_gl.sql: GL-<type>-<sub product>-<year>-<number>-<endorsement>.
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value)
select 1, 'POLICY_REFERENCE', v.id, v.id, v.t, v.e from (values (9, 'F', '-'), (10, 'S', 'ENDORSEMENT_NO')) v(id, t, e)
where not exists (select 1 from doc_ref_format_dtl_t x where x.org_id = 1 and x.code = 'POLICY_REFERENCE' and x.display_order = v.id);

-- Group life general parameters (GEN_PARAM_SETUPHD_T / GEN_PARAM_SETUP_DTL_T under application 11), skipped when
-- another file made the setup already: the sum insured bases the calculation knows (InsuredCalculationService
-- .CalculateSumAssured: 1 to 7), shown with a document's benefits (DocumentEntryService.GetDocBenefits), and the treaty
-- that the benefits' treaty details belong to (DocumentEntryService.GetTreaty, the CommonParamsGLAS treaty lookups).
select pg_temp.seed_param(11, 'SUM INSURED BASIS', '1=Salary Multiple|2=Flat Amount|3=Member Sum Insured|4=Salary Slab|5=Category|6=Percent of Basic|7=Category and Salary');
select pg_temp.seed_param(11, 'TREATY SETUP', '1=Group Life Treaty');
insert into glas_treaty_dtl_setup_t (org_id, application_id, treaty_code, treaty_detail_code, treaty_type, description, age_basis, effective_start_date)
select 1, '11', 1, '1', 'F', 'Group Life Treaty 2026', 'N', date '2026-01-01'
where not exists (select 1 from glas_treaty_dtl_setup_t x where x.org_id = 1 and x.application_id = '11' and x.treaty_detail_code = '1');

-- Group life alteration types: the kinds of endorsement the calculation and posting know (DocumentHeaderModel
-- .IsAlterationType*), offered to the seeded admin (user 1) by CommonParamsGLAS/GetAlterationTypes and shown by the
-- document inquiry (DocumentEntryService.GetLookUp).
insert into glas_alteration_type_setup_t (org_id, application_id, alteration_type, description, financial_tag, undwt_required_tag)
select 1, '11', v.t, v.d, v.f, 'N' from (values
    ('ALT_ADD', 'Addition of Insured Persons', 'Y'),
    ('ALT_MODIFY', 'Update of Insured Persons', 'Y'),
    ('ALT_DEL_FAM', 'Deletion of Insured Persons', 'Y'),
    ('ALT_PRO', 'Prorata Cancellation', 'Y'),
    ('ALT_PRO_NR', 'Prorata Cancellation Non Refundable', 'Y'),
    ('ALT_INC', 'Cancellation from Inception', 'Y'),
    ('FINANCIAL', 'Financial Change', 'Y'),
    ('ALT_UNDWT', 'Underwriting Decision', 'Y'),
    ('ALT_NF', 'Non Financial Change', 'N'),
    ('ALT_UPD_BF', 'Non Financial Benefit Change', 'N'),
    ('ADD_REM_EX', 'Addition or Removal of Exclusions and Conditions', 'N')) v(t, d, f)
where not exists (select 1 from glas_alteration_type_setup_t x where x.org_id = 1 and x.application_id = '11' and x.alteration_type = v.t);
insert into gl_alt_type_user_mapping_t (org_id, application_id, alteration_type, userid)
select 1, '11', a.alteration_type, 1 from glas_alteration_type_setup_t a
where a.org_id = 1 and a.application_id = '11'
  and not exists (select 1 from gl_alt_type_user_mapping_t x where x.org_id = 1 and x.application_id = '11' and x.alteration_type = a.alteration_type and x.userid = 1);

-- Payment mode loadings (CommonParamsGLAS/GetPaymentMode joins them to the PAYMENT MODE setup): none.
insert into glas_payment_mode_load_t (org_id, payment_mode, loading_rate, flat_amount)
select 1, m, 0, 0 from (values ('A'), ('S'), ('Q'), ('M')) v(m)
where not exists (select 1 from glas_payment_mode_load_t x where x.org_id = 1 and x.payment_mode = v.m);
