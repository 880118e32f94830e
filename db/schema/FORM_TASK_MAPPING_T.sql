-- FORM_TASK_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeFormService.cs, FormTaskService.cs
create table form_task_mapping_t (
    admin_editable        varchar,
    admin_use_only        varchar,
    attachment_by_user    varchar,
    attachment_id         numeric,
    custom_form_id        numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    form_id               varchar,
    order_sequence        numeric,
    parent_task           varchar,
    task_duration         varchar,
    task_id               numeric,
    task_mandatory        varchar,
    task_score            numeric,
    task_type             varchar,
    task_url              varchar,
    userid_performer      varchar,
    value_set_id          numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
