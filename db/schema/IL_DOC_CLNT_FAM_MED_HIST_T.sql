-- IL_DOC_CLNT_FAM_MED_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildProposalPersonDetailFamilyHistoryDisease.cs, DocUtilityOp.ILAS.cs, ProposalEntryService.SavedCommissions.cs
create table il_doc_clnt_fam_med_hist_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    account_desc       varchar,
    account_id         varchar,
    account_type       varchar,
    account_url        varchar,
    client_code        numeric,
    disease_code       numeric,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    person_id          numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    med_serial_no      numeric,
    notes              varchar,
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
