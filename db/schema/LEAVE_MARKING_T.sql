-- LEAVE_MARKING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: LeaveRequestService.cs, PlanMappingService.cs
create table leave_marking_t (
    org_id            numeric,
    abs_type          varchar,
    duration          numeric,
    employee_id       numeric,
    end_date          timestamp(0),
    leave_marking_id  numeric,
    start_date        timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0)
);
