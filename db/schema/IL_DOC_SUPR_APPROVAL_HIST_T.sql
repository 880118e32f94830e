-- IL_DOC_SUPR_APPROVAL_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DocHistoryService.cs, PostingServiceILAS.cs
create table il_doc_supr_approval_hist_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    record_type        varchar,
    remarks            varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    supervisor_id      numeric,
    supr_action_taken  varchar,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
