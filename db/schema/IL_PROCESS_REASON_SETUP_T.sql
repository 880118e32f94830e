-- IL_PROCESS_REASON_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, ZealUploadUtilityService.UnderwritingSetups.cs
create table il_process_reason_setup_t (
    org_id       numeric,
    reason_code  numeric,
    description  varchar,
    long_description  varchar,
    created_by   varchar,
    creation_date  timestamp(0)
);
