-- AM_MONXMONT_FORMAT_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, MonxMontService.cs
create table am_monxmont_format_dtl_t (
    org_id            numeric,
    display_order     numeric,
    expression_type   varchar,
    expression_value  varchar,
    format_category   varchar,
    format_type       varchar,
    partner_id        numeric,
    postfix           varchar,
    prefix            varchar
);
