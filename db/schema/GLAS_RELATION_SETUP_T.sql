-- GLAS_RELATION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ListOfCmViewer.aspx.cs, ClaimProcessingService.HistoryAndFilters.cs, ClaimProcessingService.InsuredLookups.cs, ClaimProcessingService.InsuredBenefits.cs and 11 more
create table glas_relation_setup_t (
    org_id          numeric,
    active          varchar,
    allow_multiple  varchar,
    gender          varchar,
    marital_status  varchar,
    relation_code   numeric,
    relation_desc   varchar,
    self_relation   varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
