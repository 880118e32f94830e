-- REC_APPLICATION: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, RecruitmentService.cs
create table rec_application (
    org_id              numeric,
    application_status  varchar,
    cand_name           varchar,
    current_salary      numeric,
    expected_salary     numeric,
    job_name            varchar,
    serial_no           numeric
);
