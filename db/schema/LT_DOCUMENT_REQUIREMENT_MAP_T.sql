-- LT_DOCUMENT_REQUIREMENT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs, ClaimRegisterRe.aspx.cs, GroupLifeDisabilityClaimsExpForClient.aspx.cs and 13 more
create table lt_document_requirement_map_t (
    org_id                numeric,
    application_id        varchar,
    doc_requirement_code  varchar,
    is_default            varchar,
    is_mandatory          varchar,
    loss_type_code        varchar,
    required_document     varchar
);
