-- GLAS_DOC_BENEFIT_RATES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildAgeBenefits.cs, DocHeaderUtility.cs, DocumentEntryService.cs, PostingService.cs
create table glas_doc_benefit_rates_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    active            varchar,
    age_from          numeric,
    age_to            numeric,
    benefit_code      numeric,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    flat_amount       numeric,
    gender            varchar,
    issue_count       varchar,
    product_code      varchar,
    rate              numeric,
    rate_code         numeric,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
