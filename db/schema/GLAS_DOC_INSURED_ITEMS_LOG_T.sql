-- GLAS_DOC_INSURED_ITEMS_LOG_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DocumentEntryService.cs, PostingService.cs
create table glas_doc_insured_items_log_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    issue_count         varchar,
    item_no             numeric,
    new_age             numeric,
    new_date_of_birth   timestamp(0),
    new_gender          varchar,
    new_item_branch_id  numeric,
    new_marital_status  varchar,
    new_plan_code       varchar,
    new_relation_code   numeric,
    old_age             numeric,
    old_date_of_birth   timestamp(0),
    old_gender          varchar,
    old_item_branch_id  numeric,
    old_marital_status  varchar,
    old_plan_code       varchar,
    old_relation_code   numeric,
    product_code        varchar,
    record_type         varchar,
    sub_product_code    numeric,
    takaful_type        varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
