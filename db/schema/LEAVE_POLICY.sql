-- LEAVE_POLICY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildLeavePolicy.cs, EmployeeSetupService.cs, LeaveCountService.cs, NotificationService.cs and 1 more
create table leave_policy (
    org_id           numeric,
    application_id   varchar,
    date_to          timestamp(0),
    description      varchar,
    leave_policy_id  varchar,
    policy_name      varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0),
    date_from        timestamp(0)
);
