-- GHAS_DOC_POOL_MAX_AGE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildPoolMaxAge.cs, GHClaimRegistrationService.cs, DocHeaderUtility.cs
create table ghas_doc_pool_max_age_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    gender            varchar,
    issue_count       varchar,
    max_age           numeric,
    pool_code         varchar,
    product_code      varchar,
    record_type       varchar,
    relation          varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
