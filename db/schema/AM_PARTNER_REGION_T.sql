-- AM_PARTNER_REGION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterPivotGrid.aspx.cs, AgingReport.aspx.cs, BankRevenue.rdlc.aspx.cs, CustomerMaster.aspx.cs and 30 more
create table am_partner_region_t (
    org_id               numeric,
    partner_group_id     numeric,
    partner_id           numeric,
    partner_region_id    numeric,
    partner_region_name  varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
