-- AM_COMPENSATION_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1SalaryValidSetupService.cs, CompensationSetupService.AgentL1Salary.cs, CompensationSetupService.AgentL2Salary.cs, CompensationSetupService.GLAgentTargets.cs and 2 more
create table am_compensation_type_t (
    org_id                  numeric,
    compensation_type_id    numeric,
    compensation_type_name  varchar,
    created_by             varchar,
    creation_date          timestamp(0),
    last_updated_by        varchar,
    last_update_date       timestamp(0)
);
