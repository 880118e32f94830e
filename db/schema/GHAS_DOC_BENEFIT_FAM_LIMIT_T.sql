-- GHAS_DOC_BENEFIT_FAM_LIMIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGroupHealthService.cs, DBService.ChildBenGHBenFamily.cs, DBServiceChildGHBenefits.cs, GHClaimRegistrationService.cs and 3 more
create table ghas_doc_benefit_fam_limit_t (
    org_id             numeric,
    detail_code        numeric,
    fam_benefit_limit  numeric,
    gh_benefit_code    varchar,
    plan_code          varchar,
    relation_code      numeric,
    -- the document's key: the group health calculation joins it to the document's benefits (PMDService.GetRelativeCond)
    branch_id          numeric,
    product_code       varchar,
    sub_product_code   varchar,
    takaful_type       varchar,
    document_type      varchar,
    document_no        varchar,
    record_type        varchar,
    document_year      varchar,
    issue_count        varchar,
    endorsement_no     numeric,
    application_id     varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
