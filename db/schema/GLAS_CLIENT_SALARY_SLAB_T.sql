-- GLAS_CLIENT_SALARY_SLAB_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, DBServiceChildSalarySLab.cs
create table glas_client_salary_slab_t (
    org_id       numeric,
    active       varchar,
    client_code  numeric,
    max_salary   numeric,
    min_salary   numeric,
    slab_code    varchar,
    slab_desc    varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
