-- GLAS_BENEFIT_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterPivotGrid.aspx.cs, GroupLifePivotGrid.aspx.cs, ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs and 81 more
-- Placed here from unqualified use in joins (table not certain): CHARGE_RATE_TYPE
create table glas_benefit_setup_t (
    org_id               numeric,
    application_id       varchar,
    active               varchar,
    age_from             numeric,
    age_to               numeric,
    annuity_tag          varchar,
    benefit_code         numeric,
    benefit_desc         varchar,
    benefit_period_days  numeric,
    benefit_type_code    numeric,
    calculation_type_il  numeric,
    charge_rate_type     varchar,
    edit_claim_amount    numeric,
    include_term         varchar,
    input_basis          varchar,
    is_maternity         varchar,
    is_opd               varchar,
    max_amount           numeric,
    min_amount           numeric,
    nature_code          varchar,
    payment_basis        varchar,
    printing_order       varchar,
    ref_no               varchar,
    remarks              varchar,
    salary_percent       numeric,
    scheme_code          varchar,
    short_name           varchar,
    si_percent           numeric,
    ttda_flag            varchar,
    waiting_period_days  numeric
);
