-- IL_RATING_TABLE_BANDS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProducts.cs, DBServiceChildRatingTableHeader.cs, ZealUploadUtilityService.RatingsAndMappings.cs, RatingService.cs
create table il_rating_table_bands_t (
    org_id             numeric,
    benefit_code       numeric,
    effective_from     timestamp(0),
    effective_to       timestamp(0),
    hd_rate_band_id    numeric,
    hd_rate_id         numeric,
    main_product_code  numeric,
    sub_product_code   numeric,
    val_from           numeric,
    val_to             numeric,
    bands_description  varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
