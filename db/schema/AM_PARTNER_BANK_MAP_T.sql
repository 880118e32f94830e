-- AM_PARTNER_BANK_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLService.cs, CommonParamsILASService.cs
create table am_partner_bank_map_t (
    org_id       numeric,
    active_tag   varchar,
    bank_id      numeric,
    default_tag  varchar,
    partner_id   numeric,
    created_by   varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
