-- SUITABILITY_SCORE_LABELING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildSuitabilityScoreSetup.cs, DocHeaderUtilityILAS.MandatoryFieldsAndRiders.cs
create table suitability_score_labeling_t (
    org_id          numeric,
    decision_label  varchar,
    score_from      numeric,
    score_to        numeric,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
