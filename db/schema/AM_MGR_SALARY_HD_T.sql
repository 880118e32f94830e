-- AM_MGR_SALARY_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL2Promotion.cs, CompensationSetupService.AgentL2Salary.cs, CompensationSetupService.AgentL1Bonus.cs
create table am_mgr_salary_hd_t (
    org_id             numeric,
    channel_id         numeric,
    contribution_from  numeric,
    contribution_to    numeric,
    designation_id     numeric,
    model_id           numeric,
    policy_id          numeric,
    record_id          numeric,
    target_frequency   varchar,
    target_type        varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
