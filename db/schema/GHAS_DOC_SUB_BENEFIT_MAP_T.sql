-- GHAS_DOC_SUB_BENEFIT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CardGroupHealthTakafulPlan.aspx.cs, DBServiceChildDocumentEntry.cs, DBServiceChildGHSubBenefits.cs, GHClaimRegistrationService.cs and 3 more
create table ghas_doc_sub_benefit_map_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    gh_benefit_code   numeric,
    issue_count       varchar,
    plan_code         numeric,
    product_code      varchar,
    record_type       varchar,
    room_type         varchar,
    sub_ben_code      numeric,
    sub_ben_limit     numeric,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
