-- GLAS_TREATY_FCL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildFCL.cs, InsuredCalculationService.OriginalRecord.cs
create table glas_treaty_fcl_t (
    org_id              numeric,
    factor              varchar,
    fcl_code            varchar,
    lives_from          varchar,
    lives_to            numeric,
    max_limit           numeric,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
