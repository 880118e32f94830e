-- REC_INTERVIEW_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AssessmentService.cs, RecInterviewService.cs, RecruitmentService.cs
create table rec_interview_t (
    org_id                  numeric,
    admin_decision          varchar,
    candidate_name          varchar,
    department              varchar,
    interview_id            varchar,
    interview_name          varchar,
    interview_reference_no  varchar,
    interview_type          varchar,
    intrview_date           timestamp(0),
    posting_title           varchar,
    time_from               timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
