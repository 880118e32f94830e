-- IL_MEDICAL_TEST_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocSupport.rdlc.aspx.cs, ReinstatementReq.cs, CommonParamsGLASService.PendingMemberReport.cs, CommonParamsService.cs and 3 more
create table il_medical_test_setup_t (
    org_id             numeric,
    active             varchar,
    description        varchar,
    medical_test_code  numeric,
    medical_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
