-- LM_LEAVECOUNT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.ClearanceAndSubLedger.cs, LeaveCountService.cs
create table lm_leavecount_t (
    org_id         numeric,
    employee_id    numeric,
    leavecount_id  numeric,
    leave_count    numeric,
    leave_type     varchar,
    leave_year     varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
