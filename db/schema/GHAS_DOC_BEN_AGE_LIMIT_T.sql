-- GHAS_DOC_BEN_AGE_LIMIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGroupHealthService.cs, DBServiceChildDocumentEntry.cs, FenleRex.WelneLix.Services.DBServiceChildGHBenefitMaxAge.cs, DocHeaderUtility.cs and 3 more
create table ghas_doc_ben_age_limit_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    detail_code       numeric,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    gender            varchar,
    gh_benefit_code   varchar,
    issue_count       varchar,
    max_age           numeric,
    min_age           numeric,
    plan_code         varchar,
    product_code      varchar,
    record_type       varchar,
    relation          numeric,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
