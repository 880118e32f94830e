-- AM_HOSPITALIZATION_BENEFIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL2Salary.cs
create table am_hospitalization_benefit_t (
    org_id          numeric,
    benefit_amount  numeric,
    designation_id  numeric,
    h_benefit_id    varchar,
    relation_type   varchar
);
