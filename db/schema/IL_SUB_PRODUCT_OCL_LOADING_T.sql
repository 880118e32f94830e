-- IL_SUB_PRODUCT_OCL_LOADING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ProductSetupService.cs, ZealUploadUtilityService.SubProductBenefitRates.cs, RatingService.cs
create table il_sub_product_ocl_loading_t (
    org_id              numeric,
    loading_percent     numeric,
    loading_ri_percent  numeric,
    main_product_code   numeric,
    serial_no           numeric,
    sub_product_code    numeric,
    benefit_code        varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
