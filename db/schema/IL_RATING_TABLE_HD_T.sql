-- IL_RATING_TABLE_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, ZealUploadUtilityService.RatingsAndMappings.cs, RatingService.cs
-- Placed here from unqualified use in joins (table not certain): IS_AGE, IS_GENDER, IS_PAYMENT_TERM, IS_SMOKER, IS_TERM, IS_YEAR
create table il_rating_table_hd_t (
    org_id             numeric,
    hd_rate_id         numeric,
    is_age             varchar,
    is_gender          varchar,
    is_payment_term    varchar,
    is_smoker          varchar,
    is_term            varchar,
    is_year            varchar,
    main_product_code  numeric,
    sub_product_code   numeric,
    rate_description   varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
