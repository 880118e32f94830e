-- MEDICAL_TEST_TARIFF_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocSupport.rdlc.aspx.cs, ReinstatementReq.cs, CommonParamsService.cs, DBServiceChildEffectiveDate.cs and 5 more
create table medical_test_tariff_t (
    org_id                 numeric,
    effective_date_code    numeric,
    medical_serivice_type  varchar,
    medical_test_code      numeric,
    medical_test_name      varchar,
    remarks                varchar,
    test_rate              numeric,
    created_by             varchar,
    creation_date          timestamp(0),
    last_updated_by        varchar,
    last_update_date       timestamp(0)
);
