-- GP_LOSS_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingService.HistoryAndFilters.cs, ClaimProcessingService.ClaimBenefits.cs, ClaimRegistrationService.cs, CommonParamsService.cs and 3 more
create table gp_loss_type_setup_t (
    org_id          numeric,
    application_id  varchar,
    loss_nature     varchar,
    loss_type_code  varchar,
    title           varchar,
    abbreviation    varchar,
    short_name      varchar,
    remarks         varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
