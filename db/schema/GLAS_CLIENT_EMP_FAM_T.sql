-- GLAS_CLIENT_EMP_FAM_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClientSetupService.cs
create table glas_client_emp_fam_t (
    org_id         numeric,
    client_code    numeric,
    emp_det_code   numeric,
    fam_dob        timestamp(0),
    fam_name       varchar,
    relation_code  numeric
);
