-- AM_PERSISTENCY_BONUS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL2Salary.cs
create table am_persistency_bonus_t (
    org_id          numeric,
    bonus_from      timestamp(0),
    bonus_to        timestamp(0),
    bonus_type      varchar,
    designation_id  numeric,
    percentage      numeric,
    p_bonus_id      varchar
);
