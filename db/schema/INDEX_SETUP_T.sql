-- INDEX_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table index_setup_t (
    index_code  varchar,
    index_name  varchar
);
