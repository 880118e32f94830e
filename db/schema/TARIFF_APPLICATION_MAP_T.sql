-- TARIFF_APPLICATION_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table tariff_application_map_t (
    org_id          numeric,
    application_id  varchar,
    tariff_code     numeric
);
