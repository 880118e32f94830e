-- REC_JOB_OPENING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateReport.aspx.cs, CandidateService.cs, CommonParamsRecruitmentService.cs, AssessmentService.cs and 4 more
create table rec_job_opening_t (
    org_id              numeric,
    city                numeric,
    country             varchar,
    department_name     numeric,
    is_bsr              varchar,
    job_opening_id      varchar,
    job_opening_status  varchar,
    no_of_application   numeric,
    posting_title       varchar,
    publish_date        timestamp(0),
    state_province      numeric,
    target_date         timestamp(0),
    job_description  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
