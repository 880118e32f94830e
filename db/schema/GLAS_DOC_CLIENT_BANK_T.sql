-- GLAS_DOC_CLIENT_BANK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHeaderUtility.cs, ZealUploadUtilityService.TaxAndBank.cs
create table glas_doc_client_bank_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    bank_code         numeric,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    product_code      varchar,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
