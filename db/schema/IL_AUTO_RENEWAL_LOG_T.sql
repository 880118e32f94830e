-- IL_AUTO_RENEWAL_LOG_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DocAllocationService.cs, DocHistoryService.cs
create table il_auto_renewal_log_t (
    org_id             numeric,
    dayend_date        timestamp(0),
    doc_reference_key  varchar,
    due_date           timestamp(0),
    process_date       timestamp(0),
    process_message    varchar,
    process_status     varchar,
    serial_no          numeric,
    topup_eff_date     timestamp(0),
    created_by         varchar,
    creation_date      timestamp(0)
);
