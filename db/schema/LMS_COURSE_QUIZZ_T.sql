-- LMS_COURSE_QUIZZ_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_course_quizz_t (
    org_id                numeric,
    course_id             numeric,
    question_per_page     varchar,
    quizz_id              numeric,
    show_correct_answers  varchar,
    show_obtained_marks   varchar
);
