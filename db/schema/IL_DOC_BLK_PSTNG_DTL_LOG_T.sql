-- IL_DOC_BLK_PSTNG_DTL_LOG_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, BulkPMDPostingService.cs
create table il_doc_blk_pstng_dtl_log_t (
    org_id               numeric,
    client_description   varchar,
    doc_reference_key    varchar,
    doc_reference_no     varchar,
    message              varchar,
    post_by              varchar,
    post_date            timestamp(0),
    post_tag             varchar,
    process_id           numeric,
    product_description  varchar,
    serial_no            numeric,
    status_tag           varchar,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
