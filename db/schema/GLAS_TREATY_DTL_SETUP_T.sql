-- GLAS_TREATY_DTL_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegistrationService.cs, CommonParamsGLASService.SubProducts.cs, CommonParamsGLASService.TreatyRates.cs, CommonParamsService.cs and 4 more
create table glas_treaty_dtl_setup_t (
    org_id                numeric,
    application_id        varchar,
    age_basis             varchar,
    calculation_age_type  varchar,
    calculation_basis     numeric,
    description           varchar,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    req_based_on          timestamp(0),
    treaty_code           numeric,
    treaty_detail_code    varchar,
    treaty_type           varchar,
    undwt_basis           varchar,
    mapping_type          varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
