-- USER_PARTNER_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, CommonParamsService.cs, DBServiceChildUserPartnerSetup.cs
create table user_partner_mapping_t (
    org_id      numeric,
    partner_id  numeric,
    user_id     varchar
);
