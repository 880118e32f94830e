-- APP_SCREENING_EXPERIENCE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, JobOpeningService.cs
create table app_screening_experience_t (
    org_id             numeric,
    candidate_id       varchar,
    currently_working  varchar,
    empjobtitle        varchar,
    employer           varchar,
    employercontact    varchar,
    emp_country        varchar,
    experience         varchar,
    exp_end_date       timestamp(0),
    exp_id             numeric,
    exp_start_date     timestamp(0),
    job_description    varchar,
    reason_of_leaving  varchar
);
