-- IL_SUB_PRODUCT_RTC_LOADING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, ProductSetupService.cs, ZealUploadUtilityService.SubProductBenefitRates.cs, ZealUploadUtilityService.ClearanceAndSubLedger.cs and 1 more
create table il_sub_product_rtc_loading_t (
    org_id             numeric,
    loading_percent    numeric,
    main_product_code  numeric,
    rating_class_code  numeric,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
