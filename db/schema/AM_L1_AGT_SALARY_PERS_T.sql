-- AM_L1_AGT_SALARY_PERS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1SalaryValidSetupService.cs, CompensationSetupService.AgentL1Salary.cs, CompensationSetupService.AgentL1Bonus.cs
create table am_l1_agt_salary_pers_t (
    org_id             numeric,
    amount             numeric,
    channel_id         numeric,
    compensation_type  numeric,
    designation_level  numeric,
    master_record_id   numeric,
    model_id           numeric,
    persistency_from   numeric,
    persistency_to     numeric,
    policy_id          numeric,
    record_id          numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
