-- TK_EFFECTIVE_AGE_CHART_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table tk_effective_age_chart_t (
    org_id      numeric
);
