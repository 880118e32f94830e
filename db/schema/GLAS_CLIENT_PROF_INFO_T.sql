-- GLAS_CLIENT_PROF_INFO_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClientSetupService.cs, DocUtilityOp.ILAS.cs
create table glas_client_prof_info_t (
    org_id            numeric,
    account_desc      varchar,
    account_id        varchar,
    account_type      varchar,
    account_url       varchar,
    annual_salary     numeric,
    band_code         numeric,
    client_category   varchar,
    client_code       numeric,
    header_id         numeric,
    info_id           numeric,
    occupation        varchar,
    source_of_income  varchar,
    working_tag       varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
