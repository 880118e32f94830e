-- EXPERIENCEINFO: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs
create table experienceinfo (
    candidate_id  varchar,
    employer      varchar,
    experience    varchar,
    job_title     varchar
);
