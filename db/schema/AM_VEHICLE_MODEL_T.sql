-- AM_VEHICLE_MODEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, ZealUploadUtilityService.AccountsClientsOccupations.cs
create table am_vehicle_model_t (
    org_id      numeric,
    make_id     numeric,
    model_id    numeric,
    model_name  varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
