-- REC_ASSESSMENT_QUEST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildRecAssQuestionCategory.cs, AssessmentService.cs
create table rec_assessment_quest_t (
    org_id             numeric,
    assessment_id      numeric,
    ass_ques_id        varchar,
    question           varchar,
    question_category  varchar,
    question_type      varchar,
    rating_type        varchar
);
