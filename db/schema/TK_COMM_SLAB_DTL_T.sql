-- TK_COMM_SLAB_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.SubProductMappings.cs, CommonParamsGLASService.cs, DBServiceChildAgentComission.cs
create table tk_comm_slab_dtl_t (
    org_id             numeric,
    application_id     varchar,
    agency_type        varchar,
    comm_percentage    numeric,
    comm_type          varchar,
    level_id           numeric,
    main_product_code  numeric,
    slab_id            varchar,
    sub_product_code   numeric
);
