-- GLAS_DOC_POSTING_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocumentEntryService.cs, PostingService.cs
create table glas_doc_posting_history_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    advice_no         varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    matrix_id         varchar,
    post_by           varchar,
    post_date         timestamp(0),
    product_code      varchar,
    record_type       varchar,
    serial_no         numeric,
    sub_product_code  numeric,
    takaful_type      varchar,
    voucher_no        numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
