-- HR_PLAN_MAPPING_ENTRIES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildEmployeePlanMapping.cs, MyPerformancePlanServices.cs, PerformancePlanManagerDashboardServices.cs, PlanMappingService.cs and 1 more
create table hr_plan_mapping_entries_t (
    org_id         numeric,
    employeeid     varchar,
    mapping_id     varchar,
    plan_setup_id  varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
