-- AM_L1_AGT_SALARY_VALID_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1SalaryValidSetupService.cs, CompensationSetupService.AgentL1Salary.cs, CompensationSetupService.AgentL1Bonus.cs
create table am_l1_agt_salary_valid_t (
    org_id             numeric,
    channel_id         numeric,
    contribution_from  numeric,
    contribution_to    numeric,
    designation_level  numeric,
    model_id           numeric,
    policy_id          numeric,
    record_id          numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
