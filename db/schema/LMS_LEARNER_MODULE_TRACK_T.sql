-- LMS_LEARNER_MODULE_TRACK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: LMSCertificate.aspx.cs, CommonParamsLMSService.cs, DBServiceChildCourseModule.cs, DBServiceChildCourseModuleMain.cs and 1 more
create table lms_learner_module_track_t (
    org_id          numeric,
    completed       varchar,
    course_id       numeric,
    module_id       numeric,
    module_main_id  numeric,
    person_id       numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
