-- GLAS_UNDWT_REQ_DTL_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocSupport.rdlc.aspx.cs, DoctorSupport.aspx.cs, Referral.aspx.cs, Referral.aspx.cs and 15 more
create table glas_undwt_req_dtl_setup_t (
    org_id             numeric,
    active             varchar,
    attachment         varchar,
    description        varchar,
    medical_test_code  numeric,
    remarks            varchar,
    req_code           numeric,
    req_dtl_code       varchar,
    short_desc         varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
