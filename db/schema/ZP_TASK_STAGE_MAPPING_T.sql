-- ZP_TASK_STAGE_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, DBServiceChildTaskStage.cs
create table zp_task_stage_mapping_t (
    org_id         numeric,
    close_flag     varchar,
    project_id     numeric,
    task_id        numeric,
    task_stage_id  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
