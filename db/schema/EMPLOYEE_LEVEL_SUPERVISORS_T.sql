-- EMPLOYEE_LEVEL_SUPERVISORS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, LeaveCountService.cs, LeaveRequestService.cs, NotificationService.cs
create table employee_level_supervisors_t (
    org_id                numeric,
    current_sequence      numeric,
    employee_id           varchar,
    emp_level             numeric,
    hierarchy_mode        varchar,
    hierarchy_type        varchar,
    is_request_approved   varchar,
    is_supervisor_active  varchar,
    leave_request_id      varchar,
    remarks               varchar,
    supervisor_id         numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
