-- ZP_PROJECT_TASK_GROUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs
create table zp_project_task_group_t (
    org_id         numeric,
    group_name     varchar,
    project_id     numeric,
    task_group_id  numeric,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
