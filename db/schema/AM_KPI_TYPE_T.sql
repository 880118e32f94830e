-- AM_KPI_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL2Salary.cs, CompensationSetupService.cs, CommonParamsGLASService.PendingMemberReport.cs
create table am_kpi_type_t (
    org_id           numeric,
    kpi_code         numeric,
    kpi_description  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
