-- LMS_FEEDBACK_QUESTION_CAT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsLMSService.cs
create table lms_feedback_question_cat_t (
    org_id                numeric,
    category_desc         varchar,
    display_order         numeric,
    question_category_id  varchar
);
