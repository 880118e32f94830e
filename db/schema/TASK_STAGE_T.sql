-- TASK_STAGE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserProjectService.cs, CommonParamsService.cs
create table task_stage_t (
    org_id                  numeric,
    active                  varchar,
    task_stage_description  varchar,
    task_stage_id           numeric,
    created_by              varchar,
    creation_date           timestamp(0),
    last_updated_by         varchar,
    last_update_date        timestamp(0)
);
