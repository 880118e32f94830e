-- CAND_ATTACH: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs
create table cand_attach (
    org_id           numeric,
    attachment_link  varchar,
    attachment_type  numeric,
    candidate_id     varchar,
    serial_no        numeric
);
