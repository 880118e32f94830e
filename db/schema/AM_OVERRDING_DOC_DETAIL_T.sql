-- AM_OVERRDING_DOC_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentTerminationService.cs
create table am_overrding_doc_detail_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    created_date       timestamp(0),
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_id          numeric,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar
);
