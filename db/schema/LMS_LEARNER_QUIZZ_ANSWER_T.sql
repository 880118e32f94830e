-- LMS_LEARNER_QUIZZ_ANSWER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildCourseModule.cs, DBServiceChildCourseModuleMain.cs
create table lms_learner_quizz_answer_t (
    org_id          numeric,
    answer          varchar,
    course_id       numeric,
    module_id       numeric,
    module_main_id  numeric,
    person_id       numeric,
    question_id     numeric,
    quizz_id        numeric,
    take_id         numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
