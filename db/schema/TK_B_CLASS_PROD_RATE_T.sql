-- TK_B_CLASS_PROD_RATE_T: takaful rates per company, product and business class (TakafulRateService.Save writes
-- the fixed columns of TakafulRateDataModel; SERIAL_NO is the next number the generic save takes).
create table tk_b_class_prod_rate_t (
    serial_no        numeric,
    company_code     varchar,
    product_code     varchar,
    b_class_code     varchar,
    rate_actual      numeric,
    rate_discounted  numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
