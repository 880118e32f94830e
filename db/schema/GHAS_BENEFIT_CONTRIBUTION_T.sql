-- GHAS_BENEFIT_CONTRIBUTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildDocumentEntry.cs, DBServiceChildGHBenefitContribution.cs, DBServiceChildGHBenefits.cs, DocHeaderUtility.cs and 4 more
create table ghas_benefit_contribution_t (
    org_id                     numeric,
    branch_id                  numeric,
    application_id             varchar,
    age_from                   numeric,
    age_to                     numeric,
    ben_contribution           numeric,
    commission_amount          numeric,
    detail_code                numeric,
    document_no                varchar,
    document_type              varchar,
    document_year              varchar,
    endorsement_no             varchar,
    gender                     varchar,
    gh_benefit_code            varchar,
    gross_contribution_amount  numeric,
    issue_count                varchar,
    plan_code                  varchar,
    product_code               varchar,
    record_type                varchar,
    relation                   numeric,
    sub_product_code           numeric,
    takaful_type               varchar,
    wakala_amount              numeric,
    created_by                 varchar,
    creation_date              timestamp(0),
    last_updated_by            varchar,
    last_update_date           timestamp(0)
);
