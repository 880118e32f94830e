-- BULK_POSHD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPOSService.cs
create table bulk_poshd_t (
    org_id             numeric,
    bulk_pos_id        numeric,
    created_at         varchar,
    is_process         varchar,
    main_product_code  numeric,
    process_date       timestamp(0),
    remarks            varchar,
    sub_product_code   numeric,
    created_by         varchar
);
