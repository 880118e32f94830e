-- GLAS_TREATY_INSU_POOL_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InsuredLookups.cs, ClaimRegistrationService.cs, CommonParamsGLASService.TreatyRates.cs, DBServiceReinsurancePoolChild.cs
-- Placed here from unqualified use in joins (table not certain): POOL_SHARE
create table glas_treaty_insu_pool_map_t (
    org_id              numeric,
    pool_code           varchar,
    pool_share          varchar,
    reinsurer_code      numeric,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
