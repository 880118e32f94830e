-- GLAS_SUB_PRODUCT_CHARGES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, CommonParamsGLASService.cs, DBServiceChildDocumentEntry.cs, PostingService.cs and 4 more
create table glas_sub_product_charges_t (
    org_id             numeric,
    charge_code        numeric,
    charge_flat_amt    numeric,
    charge_rate        numeric,
    default_tag        varchar,
    frequency_code     varchar,
    main_product_code  numeric,
    mandatory_tag      varchar,
    max_amount         numeric,
    min_amount         numeric,
    sub_product_code   numeric,
    chargeable_tag     varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
