-- REC_CAND_ASSESSMENT_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AssessmentService.cs
create table rec_cand_assessment_header_t (
    org_id          numeric,
    assessment_id   numeric,
    candidate_id    varchar,
    extra_comments  varchar,
    interviewer_id  varchar,
    interview_id    varchar,
    submit_tag      varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
