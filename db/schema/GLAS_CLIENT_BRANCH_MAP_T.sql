-- GLAS_CLIENT_BRANCH_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClientSetupService.cs
create table glas_client_branch_map_t (
    org_id       numeric,
    branch_id    numeric,
    client_code  numeric
);
