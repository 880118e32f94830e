-- IL_RATING_TABLE_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, DBServiceChildRatingTableBands.cs, ZealUploadUtilityService.RatingsAndMappings.cs, RatingService.cs
create table il_rating_table_detail_t (
    org_id             numeric,
    age                numeric,
    benefit_code       numeric,
    dtl_rate_id        numeric,
    gender             varchar,
    hd_rate_band_id    numeric,
    hd_rate_id         numeric,
    main_product_code  numeric,
    payment_term       numeric,
    policy_year        numeric,
    rate               numeric,
    smoker             varchar,
    sub_product_code   numeric,
    term               numeric,
    em_rate            numeric,
    ri_rate            numeric,
    ri_em_rate         numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
