-- IL_DOC_SURPLUS_PROCESS_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, SurplusProcessService.cs, DocAllocationService.cs
create table il_doc_surplus_process_hd_t (
    org_id            numeric,
    as_at_date        timestamp(0),
    lock_flag         varchar,
    payment_mode      varchar,
    posted_by         varchar,
    posted_date       timestamp(0),
    post_flag         varchar,
    process_by        varchar,
    process_date      timestamp(0),
    process_id        numeric,
    process_tag       varchar,
    total_amount      numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    locked_by         varchar,
    locked_date       timestamp(0)
);
