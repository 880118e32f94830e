-- GLAS_SUB_SCHEME_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegistrationService.cs, ZealUploadUtilityService.BenefitsFundsCountries.cs
create table glas_sub_scheme_setup_t (
    org_id           numeric,
    description      varchar,
    percentage       numeric,
    scheme_code      varchar,
    sub_scheme_code  numeric,
    active           varchar,
    short_desc       varchar,
    created_by       varchar,
    creation_date    timestamp(0)
);
