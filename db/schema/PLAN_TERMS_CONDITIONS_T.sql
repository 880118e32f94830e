-- PLAN_TERMS_CONDITIONS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs
create table plan_terms_conditions_t (
    org_id            numeric,
    branch_id         numeric,
    terms_conditions  varchar,
    tp_id             numeric
);
