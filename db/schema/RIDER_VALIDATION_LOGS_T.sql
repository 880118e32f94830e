-- RIDER_VALIDATION_LOGS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, IllustrationService.BeneficiaryAndOccupation.cs
create table rider_validation_logs_t (
    org_id             numeric,
    benefit_code       numeric,
    description        varchar,
    main_product_code  numeric,
    occupation_code    numeric,
    ref_no             varchar,
    serial_no          numeric,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
