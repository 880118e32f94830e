-- TASK_REGISTER_MAIN_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TaskRegisterService.cs, UserProjectService.cs
create table task_register_main_t (
    org_id            numeric,
    register_id       numeric,
    task_summary      varchar,
    time_in           timestamp(0),
    time_out          timestamp(0),
    t_date            timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
