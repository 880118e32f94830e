-- T2: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: GHClaimRegistrationService.cs
create table t2 (
    benefit_limit  numeric,
    policy_no      varchar
);
