-- LMS_QUESTION_BANK_COURSE_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildQuestionBank.cs, ZealUploadUtilityService.LossTypesAndLMS.cs, UploadBulkQuestionService.cs
create table lms_question_bank_course_map_t (
    org_id       numeric,
    course_id    numeric,
    question_id  numeric,
    created_by       varchar,
    creation_date    timestamp(0)
);
