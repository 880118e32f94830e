-- GLAS_TREATY_BEN_REQ_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBService.ChildBenefitRequirements.cs, UnderwritingMedicalRequirementsService.cs
create table glas_treaty_ben_req_map_t (
    org_id              numeric,
    benefit_code        numeric,
    hd_code             numeric,
    sum_insured_from    numeric,
    sum_insured_to      numeric,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    undwt_basis         varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
