-- DEGREEINFO: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs
create table degreeinfo (
    candidate_id        varchar,
    degree_description  varchar,
    other_degrees       varchar
);
