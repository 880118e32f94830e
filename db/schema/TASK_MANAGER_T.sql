-- TASK_MANAGER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, UserProjectService.cs, ProjectReportViewer.aspx.cs, DBServiceChildProjectStage.cs and 1 more
create table task_manager_t (
    org_id                numeric,
    file_path             varchar,
    parent_task_id        numeric,
    project_id            numeric,
    task_actual_end_date  timestamp(0),
    task_assignee         varchar,
    task_category         varchar,
    task_closed_by        varchar,
    task_desc             varchar,
    task_group_id         numeric,
    task_id               numeric,
    task_name             varchar,
    task_priority         varchar,
    task_stage_id         numeric,
    task_start_date       timestamp(0),
    task_status           varchar,
    task_target_date      timestamp(0),
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
