-- GLAS_M_APP_CATEGORY_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, MobileApplicationService.cs
create table glas_m_app_category_setup_t (
    org_id         numeric,
    active         varchar,
    category_code  numeric,
    category_desc  varchar,
    file_path      varchar
);
