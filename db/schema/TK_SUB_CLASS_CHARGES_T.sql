-- TK_SUB_CLASS_CHARGES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildSubClassFactorMapping.cs, ZealUploadUtilityService.BenefitsFundsCountries.cs
create table tk_sub_class_charges_t (
    org_id          numeric,
    b_class_code    varchar,
    charge_code     numeric,
    sub_class_code  varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
