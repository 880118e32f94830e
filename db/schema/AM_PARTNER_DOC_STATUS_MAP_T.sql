-- AM_PARTNER_DOC_STATUS_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, MonxMontService.cs
create table am_partner_doc_status_map_t (
    org_id         numeric,
    doc_status_id  varchar,
    partner_id     numeric,
    status_code    numeric
);
