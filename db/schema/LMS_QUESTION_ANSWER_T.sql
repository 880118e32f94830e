-- LMS_QUESTION_ANSWER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildQuestionSetup.cs, ZealUploadUtilityService.LossTypesAndLMS.cs, UploadBulkQuestionService.cs
create table lms_question_answer_t (
    org_id              numeric,
    answer_description  varchar,
    answer_id           numeric,
    course_id           numeric,
    iscorrect           varchar,
    question_id         numeric,
    quizz_id            numeric,
    created_by          varchar,
    creation_date       timestamp(0)
);
