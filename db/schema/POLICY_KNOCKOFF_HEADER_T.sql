-- POLICY_KNOCKOFF_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: KnockOffPolicyService.cs
create table policy_knockoff_header_t (
    org_id            numeric,
    branch_id         numeric,
    knockoff_no       numeric,
    lock_flag         varchar,
    posted_by         varchar,
    posted_date       timestamp(0),
    post_flag         varchar,
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
