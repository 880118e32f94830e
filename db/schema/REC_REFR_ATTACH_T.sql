-- REC_REFR_ATTACH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReferralService.cs
-- Placed here from unqualified use in joins (table not certain): REFR_ID
create table rec_refr_attach_t (
    org_id           numeric,
    attachment_type  varchar,
    refr_id          varchar
);
