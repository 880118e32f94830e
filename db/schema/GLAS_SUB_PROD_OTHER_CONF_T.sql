-- GLAS_SUB_PROD_OTHER_CONF_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimUtilityService.cs, ProductSetupService.cs
create table glas_sub_prod_other_conf_t (
    org_id                   numeric,
    application_id           varchar,
    claim_amount_rounding    numeric,
    main_product_code        numeric,
    sub_product_code         numeric,
    term_cont_rounding_type  varchar
);
