-- GLAS_REINSURER_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.InsuredLookups.cs, ClaimProcessingService.cs, CommonParamsGLASService.TreatyRates.cs, CommonParamsGLASService.cs and 1 more
create table glas_reinsurer_setup_t (
    org_id          numeric,
    description     varchar,
    reinsurer_code  numeric,
    short_desc      varchar,
    active          varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    reinsurer_number  varchar,
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
