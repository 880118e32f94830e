-- NUM_GEN_SETUP_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildNumberGenDetail.cs, DBServiceChildNumberGenHeader.cs, NumberGenerationService.cs
create table num_gen_setup_dtl_t (
    org_id             numeric,
    column_expression  varchar,
    column_id          varchar,
    column_type        varchar,
    numgen_desc        varchar,
    numgen_dtl_id      varchar,
    numgen_id          varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
