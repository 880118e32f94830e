-- LMS_QUESTION_BANK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, ZealUploadUtilityService.LossTypesAndLMS.cs, UploadBulkQuestionService.cs
create table lms_question_bank_t (
    org_id             numeric,
    active             varchar,
    display_order      numeric,
    question_id        numeric,
    quest_description  varchar,
    quest_type         varchar,
    score              numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
