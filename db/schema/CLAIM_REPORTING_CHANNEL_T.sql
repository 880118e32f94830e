-- CLAIM_REPORTING_CHANNEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildClaimReporting.cs, ZealUploadUtilityService.RidersAndRates.cs
create table claim_reporting_channel_t (
    org_id         numeric,
    claim_rc_code  numeric,
    title          varchar,
    short_name     varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
