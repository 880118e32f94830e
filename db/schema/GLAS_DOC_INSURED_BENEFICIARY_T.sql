-- GLAS_DOC_INSURED_BENEFICIARY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InvestigatorsAndPayments.cs
create table glas_doc_insured_beneficiary_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    beneficiary_code  varchar,
    beneficiary_name  varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    item_no           numeric,
    product_code      varchar,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar
);
