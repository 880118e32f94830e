-- GLAS_SUB_PROD_P_MODE_LOAD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: NonPaymentOfOverdueContribution.aspx.cs, ReportForWebFormChildRenewalNotice.cs, CommonParamsGLASService.SubProducts.cs, CommonParamsGLASService.SubProductMappings.cs and 8 more
create table glas_sub_prod_p_mode_load_t (
    org_id                        numeric,
    days_auto_renewal_topup       numeric,
    days_renew_intimation_after   numeric,
    days_renew_intimation_before  numeric,
    flat_amount                   numeric,
    grace_period_days             numeric,
    loading_rate                  numeric,
    max_contribution              numeric,
    min_contribution              numeric,
    payment_mode                  varchar,
    sub_product_code              numeric,
    created_by                    varchar,
    creation_date                 timestamp(0)
);
