-- ILAS_RESP_DEPT_USER_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs
create table ilas_resp_dept_user_mapping_t (
    org_id      numeric,
    dept_code   varchar,
    user_id     varchar
);
