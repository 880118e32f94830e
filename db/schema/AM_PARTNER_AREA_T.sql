-- AM_PARTNER_AREA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BankRevenue.rdlc.aspx.cs, TaggingReport.aspx.cs, CommonParamsILASService.cs, ZealUploadUtilityService.PartnerRegions.cs and 4 more
create table am_partner_area_t (
    org_id             numeric,
    partner_area_id    numeric,
    partner_area_name  varchar,
    partner_group_id   numeric,
    partner_id         numeric,
    partner_region_id  numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
