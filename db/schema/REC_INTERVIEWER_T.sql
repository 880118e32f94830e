-- REC_INTERVIEWER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AssessmentService.cs, RecruitmentService.cs
create table rec_interviewer_t (
    org_id               numeric,
    assessment_id        numeric,
    fill_assessment_tag  varchar,
    interviewer          varchar,
    interview_id         varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
