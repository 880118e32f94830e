-- LMS_QUIZZ_MARKS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildCourseModule.cs, DBServiceChildCourseModuleMain.cs
create table lms_quizz_marks_t (
    org_id          numeric,
    course_id       numeric,
    module_id       numeric,
    module_main_id  numeric,
    obtained_marks  numeric,
    person_id       numeric,
    quizz_id        numeric,
    quiz_feedback   varchar,
    take_id         numeric,
    total_marks     numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
