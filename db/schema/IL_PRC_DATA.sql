-- IL_PRC_DATA: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: MonxMontService.cs
create table il_prc_data (
    org_id              numeric,
    basic_contribution  numeric,
    master_ref_no       varchar,
    partner_id          numeric,
    serial_no           numeric,
    status              varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
