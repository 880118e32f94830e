-- GLAS_UNDWT_REQ_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocSupport.rdlc.aspx.cs, DoctorSupport.aspx.cs, ReportForWebFormChildIllustration.cs, ReportForWebFormChildillustrationRevised.cs and 27 more
create table glas_undwt_req_setup_t (
    org_id          numeric,
    application_id  varchar,
    active          varchar,
    description     varchar,
    req_code        numeric,
    req_type_code   numeric,
    short_desc      varchar,
    remarks         varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
