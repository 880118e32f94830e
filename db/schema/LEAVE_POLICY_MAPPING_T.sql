-- LEAVE_POLICY_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeSetupService.cs, LeaveCountService.cs, NotificationService.cs
create table leave_policy_mapping_t (
    org_id           numeric,
    leave_count      numeric,
    leave_policy_id  varchar,
    leave_type       varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
