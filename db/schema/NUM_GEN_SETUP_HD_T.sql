-- NUM_GEN_SETUP_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildNumberGenHeader.cs, NumberGenerationService.cs
create table num_gen_setup_hd_t (
    org_id         numeric,
    number_length  varchar,
    numgen_id      varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
