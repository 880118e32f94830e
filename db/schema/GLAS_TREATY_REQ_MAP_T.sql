-- GLAS_TREATY_REQ_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceMedicalRequirementSIChild.cs, DBServiceTreatyChild.cs, InsuredCalculationService.ItemBenefits.cs, ZealUploadUtilityService.IndexationAndTreaty.cs and 2 more
create table glas_treaty_req_map_t (
    org_id              numeric,
    hd_code             varchar,
    sum_insured_from    numeric,
    sum_insured_to      numeric,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    undwt_basis         varchar,
    active              varchar,
    display_order       varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
