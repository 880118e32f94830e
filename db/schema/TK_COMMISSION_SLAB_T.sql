-- TK_COMMISSION_SLAB_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, CommonParamsGLASService.cs, DBSerivceChildCommisionRates.cs, DBServiceChildAgentComission.cs
create table tk_commission_slab_t (
    org_id             numeric,
    application_id     varchar,
    from_size          varchar,
    main_product_code  numeric,
    slab_id            varchar,
    sub_product_code   numeric,
    to_size            varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
