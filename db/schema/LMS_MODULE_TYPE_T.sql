-- LMS_MODULE_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_module_type_t (
    org_id          numeric,
    assessment_tag  varchar,
    is_quizz        varchar,
    module_type     varchar,
    module_type_id  varchar
);
