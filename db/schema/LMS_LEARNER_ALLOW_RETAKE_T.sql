-- LMS_LEARNER_ALLOW_RETAKE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildCourseModule.cs, DBServiceChildCourseModuleMain.cs
create table lms_learner_allow_retake_t (
    org_id          numeric,
    course_id       numeric,
    max_attempts    varchar,
    module_id       numeric,
    module_main_id  numeric,
    person_id       numeric,
    quizz_id        numeric,
    retake_allowed  varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
