-- ZP_USER_TASK_UPDATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, UserProjectService.cs
create table zp_user_task_update_t (
    org_id               numeric,
    end_date             timestamp(0),
    file_path            varchar,
    is_system_generated  varchar,
    project_id           numeric,
    re_assignee_id       numeric,
    start_date           timestamp(0),
    task_id              numeric,
    task_update_id       numeric,
    upadte_desc          varchar,
    update_summary       varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
