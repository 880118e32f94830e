-- TARIFF_EFFECTIVE_DATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocSupport.rdlc.aspx.cs, Referral.aspx.cs, ReinstatementReq.cs, DBServiceChildEffectiveDate.cs and 4 more
create table tariff_effective_date_t (
    org_id               numeric,
    effective_date       timestamp(0),
    effective_date_code  numeric,
    effective_end_date   timestamp(0),
    sp_code              numeric,
    tariff_code          numeric,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
