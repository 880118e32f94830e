-- USER_PARTNER_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, CommonParamsService.cs, DBServiceChildUserPartnerSetup.cs
create table user_partner_mapping_t (
    org_id      numeric,
    partner_id  numeric,
    user_id     varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
