-- PF_ASSET_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table pf_asset_type_t (
    active                varchar,
    asset_type            varchar,
    asset_type_id         varchar,
    asset_type_level      varchar,
    parent_asset_type_id  varchar
);
