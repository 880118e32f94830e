-- GHAS_DOC_POOL_DIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildPoolDist.cs, GHClaimRegistrationService.cs, DocHeaderUtility.cs
create table ghas_doc_pool_dist_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    issue_count         varchar,
    pool_benefit_limit  numeric,
    pool_code           varchar,
    pool_relation_code  numeric,
    product_code        varchar,
    record_type         varchar,
    sub_product_code    numeric,
    takaful_type        varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
