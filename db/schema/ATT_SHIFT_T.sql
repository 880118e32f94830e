-- ATT_SHIFT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttendanceReport.rdlc.aspx.cs, HRViewService.cs, ShiftService.cs, CandidateService.cs and 1 more
create table att_shift_t (
    org_id       numeric,
    off_duty_hr  varchar,
    off_duty_mn  varchar,
    on_duty_hr   varchar,
    on_duty_mn   varchar,
    shift_id     varchar,
    shift_name   varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
