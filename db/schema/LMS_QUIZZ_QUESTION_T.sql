-- LMS_QUIZZ_QUESTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, ZealUploadUtilityService.LossTypesAndLMS.cs, UploadBulkQuestionService.cs
create table lms_quizz_question_t (
    org_id             numeric,
    active             varchar,
    course_id          numeric,
    display_order      numeric,
    question_id        numeric,
    quest_description  varchar,
    quest_type         varchar,
    quizz_id           numeric,
    score              numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
