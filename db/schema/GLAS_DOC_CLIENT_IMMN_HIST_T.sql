-- GLAS_DOC_CLIENT_IMMN_HIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHeaderUtility.cs
create table glas_doc_client_immn_hist_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    document_no       varchar,
    document_type     varchar,
    document_year     varchar,
    endorsement_no    varchar,
    issue_count       varchar,
    product_code      varchar,
    record_type       varchar,
    sub_product_code  numeric,
    takaful_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    -- audit columns besides the key, so that DocHeaderUtility.CopyRecordInternal (renewal, copy proposal) has columns to copy
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
