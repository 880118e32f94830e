-- GL_TAX_APPLICAPIBILITY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs
-- Placed here from unqualified use in joins (table not certain): PARENT_KEY
create table gl_tax_applicapibility_t (
    org_id           numeric,
    jurisdiction_id  numeric,
    parent_key       varchar,
    regime_id        numeric,
    serial_number    varchar,
    tax_code         numeric,
    tax_detail_code  numeric,
    type             varchar,
    value            varchar
);
