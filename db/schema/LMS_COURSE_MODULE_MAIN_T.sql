-- LMS_COURSE_MODULE_MAIN_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_course_module_main_t (
    org_id                 numeric,
    course_id              numeric,
    display_order          numeric,
    modulelockdate         timestamp(0),
    module_lock            varchar,
    module_main_id         numeric,
    module_name            varchar,
    parent_main_module_id  numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
