-- CLAIM_REOPEN_REASON_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InsuredLookups.cs, DBServiceChildClaimReopenReason.cs, ZealUploadUtilityService.LossTypesAndLMS.cs
create table claim_reopen_reason_setup_t (
    org_id             numeric,
    claim_reopen_code  numeric,
    title              varchar,
    short_name         varchar,
    display_order      varchar,
    description        varchar,
    active             varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
