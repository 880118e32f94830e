-- GLAS_TREATY_VOL_DISC_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, DBServiceChildVolumeDiscount.cs, DBServiceTreatyChild.cs, InsuredCalculationService.NetRates.cs
create table glas_treaty_vol_disc_t (
    org_id              numeric,
    active              varchar,
    discount_code       varchar,
    discount_new        varchar,
    discount_renewal    varchar,
    no_of_lives_from    numeric,
    no_of_lives_to      varchar,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
