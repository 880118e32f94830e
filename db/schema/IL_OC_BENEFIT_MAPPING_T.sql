-- IL_OC_BENEFIT_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IllustrationService.ContributionAndLoadings.cs, IllustrationService.BeneficiaryAndOccupation.cs, DBServiceChildOccupationBenefitMapping.cs, OccupationSetupService.cs and 2 more
create table il_oc_benefit_mapping_t (
    org_id                numeric,
    application_id        varchar,
    benefit_code          numeric,
    calculation_basis     numeric,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    loading_rate          numeric,
    occupation_code       numeric,
    serial_no             numeric,
    underwriting_type     varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
