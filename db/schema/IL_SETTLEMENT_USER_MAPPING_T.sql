-- IL_SETTLEMENT_USER_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: SettlementEntryILService.cs, SettlementTypeService.cs
create table il_settlement_user_mapping_t (
    org_id      numeric,
    type_code   numeric,
    userid      numeric
);
