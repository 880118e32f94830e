-- AM_AGT_PRT_BR_ADMIN_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table am_agt_prt_br_admin_map_t (
    branch_manual_code  varchar,
    partner_branch_id   numeric,
    partner_id          numeric,
    username            varchar
);
