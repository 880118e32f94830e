-- GLAS_CLIENT_CATEGORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs, ClaimRegisterRe.aspx.cs and 10 more
create table glas_client_category_t (
    org_id         numeric,
    active         varchar,
    category_code  numeric,
    category_desc  varchar,
    client_code    numeric
);
