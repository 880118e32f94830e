-- TASK_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TaskTypeService.cs
create table task_type_setup_t (
    task_type_desc  varchar,
    task_type_id    varchar
);
