-- REC_CANDIDATE_ASSESSMENT_ANS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AssessmentService.cs
create table rec_candidate_assessment_ans_t (
    org_id          numeric,
    answer          varchar,
    assessment_id   numeric,
    ass_quest_id    varchar,
    candidate_id    varchar,
    interviewer_id  varchar,
    interview_id    varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
