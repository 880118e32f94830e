-- EXCEPTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttendanceReport.rdlc.aspx.cs, HRViewService.cs, CommonParamsService.cs, LeaveCountService.cs
create table exception_t (
    org_id          numeric,
    exception_name  varchar,
    excp_id         varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
