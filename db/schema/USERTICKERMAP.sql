-- USERTICKERMAP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
-- Placed here from unqualified use in joins (table not certain): USERID
create table usertickermap (
    company_cik     varchar,
    company_symbol  varchar,
    userid          varchar
);
