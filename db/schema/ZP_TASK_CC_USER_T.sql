-- ZP_TASK_CC_USER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, UserProjectService.cs
create table zp_task_cc_user_t (
    org_id         numeric,
    cc_user_id     numeric,
    project_id     numeric,
    task_id        numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
