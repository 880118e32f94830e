-- LM_NOTIFICATIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: LeaveRequestService.cs, NotificationService.cs, MyPerformancePlanServices.cs
create table lm_notifications_t (
    org_id            numeric,
    action            varchar,
    action_date       varchar,
    applc_id          varchar,
    approv_status     varchar,
    app_type          varchar,
    begin_date        timestamp(0),
    employeename      varchar,
    end_date          timestamp(0),
    from_employeeid   varchar,
    notf_typeid       varchar,
    notification_id   numeric,
    status            varchar,
    subject           varchar,
    to_employeeid     varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
