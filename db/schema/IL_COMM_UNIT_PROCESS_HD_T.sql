-- IL_COMM_UNIT_PROCESS_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommissionUnitProcessService.cs
create table il_comm_unit_process_hd_t (
    org_id                numeric,
    branch_id             numeric,
    doc_reference_no      varchar,
    doc_reference_no_key  varchar,
    lock_by               varchar,
    lock_date             timestamp(0),
    lock_tag              varchar,
    posted_user_name      varchar,
    posting_tag           varchar,
    post_date             timestamp(0),
    process_date          timestamp(0),
    process_id            numeric
);
