-- BENEFIT_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.ClaimBenefits.cs, ClaimRegistrationService.cs, CommonParamsGLASService.RatesAndLoadings.cs, CommonParamsGLASService.TreatyRates.cs and 6 more
create table benefit_type_t (
    org_id                   numeric,
    application_id           varchar,
    active                   varchar,
    benefit_type_code        numeric,
    benefit_type_short_desc  varchar,
    benefit_type_title       varchar,
    death_benefit            varchar,
    created_by               varchar,
    creation_date            timestamp(0),
    last_updated_by          varchar,
    last_update_date         timestamp(0)
);
