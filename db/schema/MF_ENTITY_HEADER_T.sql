-- MF_ENTITY_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: INVCommonService.cs
create table mf_entity_header_t (
    fund_key    varchar,
    fund_name   varchar
);
