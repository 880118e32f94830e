-- LMS_FEEDBACK_QUESTIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs, DBServiceChildFeedBack.cs
create table lms_feedback_questions_t (
    org_id                numeric,
    feedback_id           numeric,
    question_category_id  varchar,
    question_description  varchar,
    question_id           numeric
);
