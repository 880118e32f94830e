-- REC_CANDIDATE_QUALIFICATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateReport.aspx.cs, CandidateService.cs
create table rec_candidate_qualification_t (
    org_id            numeric,
    candidate_id      varchar,
    completiondate    timestamp(0),
    degree            varchar,
    grade             varchar,
    institute         varchar,
    majorsubjects     varchar,
    other_degree      varchar,
    other_institute   varchar,
    qualification_id  numeric,
    startdate         timestamp(0)
);
