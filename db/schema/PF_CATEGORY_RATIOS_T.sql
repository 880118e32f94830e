-- PF_CATEGORY_RATIOS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
create table pf_category_ratios_t (
    category_id        varchar,
    ratio_column_name  varchar
);
