-- IL_DOC_BULK_POSTING_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, BulkPMDPostingService.cs
create table il_doc_bulk_posting_hd_t (
    org_id            numeric,
    from_date         timestamp(0),
    process_by        varchar,
    process_date      timestamp(0),
    process_id        numeric,
    process_tag       varchar,
    to_date           timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
