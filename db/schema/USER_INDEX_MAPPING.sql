-- USER_INDEX_MAPPING: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table user_index_mapping (
    active      varchar,
    index_code  varchar,
    user_name   varchar
);
