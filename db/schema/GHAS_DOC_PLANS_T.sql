-- GHAS_DOC_PLANS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CardGroupHealthTakafulPlan.aspx.cs, ClaimPaymentProcessingEvaluation.aspx.cs, ListOfCmViewer.aspx.cs, PreAuthorizationSheet.aspx.cs and 10 more
create table ghas_doc_plans_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    active            varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    plan_code         varchar,
    plan_description  varchar,
    plan_limit        numeric,
    plan_summary      varchar,
    product_code      varchar,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
