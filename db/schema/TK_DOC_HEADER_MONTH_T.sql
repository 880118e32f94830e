-- TK_DOC_HEADER_MONTH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InsuredLookups.cs, ClaimUtilityService.cs, DBServiceChildDocumentEntry.cs, DBServiceChildPolicyMonth.cs and 7 more
create table tk_doc_header_month_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    month_end         timestamp(0),
    month_id          numeric,
    month_start       timestamp(0),
    product_code      varchar,
    record_type       varchar,
    status            varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
