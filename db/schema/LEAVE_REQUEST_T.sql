-- LEAVE_REQUEST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildLeaveRequest.cs, LeaveCountService.cs, LeaveRequestService.cs, NotificationService.cs and 1 more
create table leave_request_t (
    org_id             numeric,
    abs_comments       varchar,
    abs_reason         varchar,
    abs_status         varchar,
    abs_type           varchar,
    accumulated_leave  numeric,
    aproval_status     varchar,
    current_sequence   numeric,
    duration           numeric,
    employee_id        varchar,
    end_date           timestamp(0),
    leav_req_id        numeric,
    remarks            varchar,
    start_date         timestamp(0),
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
