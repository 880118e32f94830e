-- ZP_PROJECT_STAGE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, DBServiceChildProjectStage.cs
create table zp_project_stage_t (
    org_id           numeric,
    close_flag       varchar,
    end_date         timestamp(0),
    project_id       numeric,
    stage_closed_by  varchar,
    start_date       timestamp(0),
    task_stage_id    numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
