-- HR_ASSET_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, CoreHRReportsService.cs, EmployeeSetupService.cs
create table hr_asset_t (
    org_id      numeric,
    asset_id    varchar,
    asset_name  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
