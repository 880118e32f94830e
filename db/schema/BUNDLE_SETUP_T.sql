-- BUNDLE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PlanParameters.cs, ReportBundleService.cs
create table bundle_setup_t (
    org_id              numeric,
    app_id              numeric,
    bundle_code         varchar,
    bundle_description  varchar,
    bundle_id           numeric
);
