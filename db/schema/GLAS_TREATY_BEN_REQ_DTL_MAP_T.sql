-- GLAS_TREATY_BEN_REQ_DTL_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs, DBService.ChildBenefitRequirementsAgeWise.cs, UnderwritingMedicalRequirementsService.cs
create table glas_treaty_ben_req_dtl_map_t (
    org_id              numeric,
    active              varchar,
    age_from            numeric,
    age_to              numeric,
    benefit_code        numeric,
    display_order       numeric,
    dtl_code            varchar,
    hd_code             numeric,
    treaty_code         varchar,
    treaty_detail_code  varchar,
    uw_code             numeric,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
