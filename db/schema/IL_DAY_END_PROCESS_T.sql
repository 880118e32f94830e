-- IL_DAY_END_PROCESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DayEndProcessLogService.cs, DocAllocationService.FoundChecks.cs, DocAllocationService.cs and 2 more
create table il_day_end_process_t (
    org_id             numeric,
    dayend_date        timestamp(0),
    doc_reference_key  varchar,
    process_date       timestamp(0),
    process_message    varchar,
    process_status     varchar,
    serial_no          numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
