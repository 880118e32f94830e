-- TK_RATE_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, CommonParamsILASService.cs, ZealUploadUtilityService.RidersAndRates.cs
create table tk_rate_type_setup_t (
    org_id      numeric,
    type_desc   varchar,
    type_id     numeric,
    active      varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
