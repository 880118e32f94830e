-- UPLOAD_FILER_L_PAYLOAD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceUploadFilerSetup.cs, ZealUploadUtilityService.BulkPRAndChecks.cs, EmployeeSetupService.cs
create table upload_filer_l_payload_t (
    org_id             numeric,
    cnic               varchar,
    payroll_id         varchar,
    payroll_period_id  varchar,
    upload_filer_id    numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
